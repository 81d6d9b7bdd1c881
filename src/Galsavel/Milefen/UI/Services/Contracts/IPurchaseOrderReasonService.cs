/*
 * WCF CRUD contract for purchase-order reasons. Get and GetList take no AuditLog, while Add,
 * Update and Delete each require one.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IPurchaseOrderReasonService
    {
        [OperationContract]
        Task<PurchaseOrderReason<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<PurchaseOrderReason<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<PurchaseOrderReason<Guid>> Add(AuditLog auditLog, PurchaseOrderReason<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, PurchaseOrderReason<Guid> entity);
        /// <summary>
        /// Delete receives the full entity rather than its Id, and, like Update, it returns only a
        /// completed Task.
        /// </summary>
        [OperationContract]
        Task Delete(AuditLog auditLog, PurchaseOrderReason<Guid> entity);
    }
}
