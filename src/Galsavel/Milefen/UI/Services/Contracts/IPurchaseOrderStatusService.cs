/*
 * WCF contract whose one operation returns Guid-keyed purchase order statuses as a grid result;
 * the grid options may be omitted and then default to null.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IPurchaseOrderStatusService
    {
        [OperationContract]
        Task<GridResult<PurchaseOrderStatus<Guid>>> GetList(GridOptions options = null);
    }
}
