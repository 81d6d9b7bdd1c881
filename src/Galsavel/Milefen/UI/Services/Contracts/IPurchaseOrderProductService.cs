using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IPurchaseOrderProductService
    {
        [OperationContract]
        Task<GridResult<PurchaseOrderProduct<Guid>>> GetListParent(AuditLog auditLog, Guid PurchaseOrderID, GridOptions options = null);
    }
}
