/*
 * Forwards bidding work-data requests to IBiddingWorkDataService through the inherited Call
 * helper. These cover a filtered grid, add, update and delete of work-data records, and remove,
 * insert, update and delete calls that take a single BiddingProduct. Each method returns Call's
 * Task and passes its arguments through unchanged.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class BiddingWorkDataService : ServiceAgent<IBiddingWorkDataService>, IBiddingWorkDataService
    {
        public BiddingWorkDataService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Here entity is a string filter forwarded as is, not an entity object, and options
        /// defaults to null.
        /// </summary>
        public Task<GridResult<BiddingWorkData<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid userId, Guid biddingWorkDataID, string entity, GridOptions options = null) => Call(c => c.GetListByOtherValues(auditLog, userId, biddingWorkDataID, entity, options));

        public Task<BiddingWorkData<Guid>> Add(AuditLog auditLog, BiddingWorkData<Guid> Data) => Call(c => c.Add(auditLog, Data));

        public Task Update(AuditLog auditLog, BiddingWorkData<Guid> updateValues) => Call(c => c.Update(auditLog, updateValues));

        /// <summary>
        /// Remove takes a BiddingProduct, whereas Delete takes a BiddingWorkData, and each goes to
        /// its own contract operation.
        /// </summary>
        public Task Remove(AuditLog auditLog, BiddingProduct<Guid> entity) => Call(c => c.Remove(auditLog, entity));

        public Task Delete(AuditLog auditLog, BiddingWorkData<Guid> entity) => Call(c => c.Delete(auditLog, entity));

        /// <summary>
        /// This method and the two IndividualProduct methods below each send one BiddingProduct to
        /// the contract operation of the same name.
        /// </summary>
        public Task InsertBiddingWorkDataIndividualProduct(AuditLog auditLog, BiddingProduct<Guid> entity) => Call(c => c.InsertBiddingWorkDataIndividualProduct(auditLog, entity));

        public Task UpdateBiddingWorkDataIndividualProduct(AuditLog auditLog, BiddingProduct<Guid> entity) => Call(c => c.UpdateBiddingWorkDataIndividualProduct(auditLog, entity));

        public Task DeleteBiddingWorkDataIndividualProduct(AuditLog auditLog, BiddingProduct<Guid> entity) => Call(c => c.DeleteBiddingWorkDataIndividualProduct(auditLog, entity));
    }
}
