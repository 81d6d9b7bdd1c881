/*
 * A WCF contract for bidding work data: list, add, update and delete of BiddingWorkData entries,
 * plus four operations keyed by a BiddingProduct instead. All of them carry an AuditLog.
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
    public interface IBiddingWorkDataService
    {
        [OperationContract]
        Task<GridResult<BiddingWorkData<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid userId, Guid biddingWorkDataID, string entity, GridOptions options = null);
        [OperationContract]
        Task<BiddingWorkData<Guid>> Add(AuditLog auditLog, BiddingWorkData<Guid> Data);
        [OperationContract]
        Task Update(AuditLog auditLog, BiddingWorkData<Guid> updateValues);
        /// <summary>
        /// Remove takes a BiddingProduct, unlike Delete, which takes the BiddingWorkData entry
        /// itself.
        /// </summary>
        [OperationContract]
        Task Remove(AuditLog auditLog, BiddingProduct<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, BiddingWorkData<Guid> entity);
        /// <summary>
        /// Insert, update and delete of work data for a single product all take the BiddingProduct
        /// entity as their only payload.
        /// </summary>
        [OperationContract]
        Task InsertBiddingWorkDataIndividualProduct(AuditLog auditLog, BiddingProduct<Guid> entity);
        [OperationContract]
        Task UpdateBiddingWorkDataIndividualProduct(AuditLog auditLog, BiddingProduct<Guid> entity);
        [OperationContract]
        Task DeleteBiddingWorkDataIndividualProduct(AuditLog auditLog, BiddingProduct<Guid> entity);
    }
}
