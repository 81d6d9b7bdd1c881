/*
 * A WCF contract for the suppliers invited to a bidding: add, update, delete and two list reads,
 * each sent with an AuditLog.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IBiddingSupplierService
    {
        [OperationContract]
        Task<BiddingSupplier<Guid>> Add(AuditLog auditLog, BiddingSupplier<Guid> entity);
        /// <summary>
        /// GetListById takes only the Id. GetListByIdOptionTwo also accepts GridOptions, which
        /// defaults to null.
        /// </summary>
        [OperationContract]
        Task<GridResult<BiddingSupplier<Guid>>> GetListById(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task Update(AuditLog auditLog, BiddingSupplier<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, BiddingSupplier<Guid> entity);
        [OperationContract]
        Task<GridResult<BiddingSupplier<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null);
    }
}
