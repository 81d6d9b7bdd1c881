/*
 * WCF contract for purchase-order product details: two Id-based list queries returning GridResult
 * pages and one Update, each taking an AuditLog first.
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
    public interface IPurchaseOrderProductDetailService
    {
        /// <summary>
        /// Shares its parameter list with GetListPaginadoById, but the two are distinct operations,
        /// each under its own name.
        /// </summary>
        [OperationContract]
        Task<GridResult<PurchaseOrderProductDetail<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null);
        [OperationContract]
        Task<GridResult<PurchaseOrderProductDetail<Guid>>> GetListPaginadoById(AuditLog auditLog, Guid Id, GridOptions options = null);
        [OperationContract]
        Task Update(AuditLog auditLog, PurchaseOrderProductDetail<Guid> entity);
    }
}
