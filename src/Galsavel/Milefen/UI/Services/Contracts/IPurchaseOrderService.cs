using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IPurchaseOrderService
    {
        [OperationContract]
        Task<GridResult<PurchaseOrder<Guid>>> GetListParent(AuditLog auditLog, Guid PurchaseOrderStatusID, GridOptions options = null);
        [OperationContract(Name = "GetAudit")]
        Task<PurchaseOrder<Guid>> Get(AuditLog auditLog, Guid Id);
    }
}
