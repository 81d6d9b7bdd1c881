/*
 * Forwards bidding requests to IBiddingService through the inherited Call helper. These cover a
 * filtered grid, two single-record lookups, add, update and an export addressed to an email. Each
 * method returns Call's Task directly and changes none of its arguments.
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
    public class BiddingService : ServiceAgent<IBiddingService>, IBiddingService
    {
        public BiddingService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Both Guid filters and the Value string are forwarded unchanged, and options defaults to
        /// null.
        /// </summary>
        public Task<GridResult<Bidding<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingStatusID, Guid CategoryID, string Value, GridOptions options = null) => Call(c => c.GetListByOtherValues(auditLog, BiddingStatusID, CategoryID, Value, options));

        public Task<Bidding<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task<Bidding<Guid>> GetByIdOptionTwo(AuditLog auditLog, Guid Id) => Call(c => c.GetByIdOptionTwo(auditLog, Id));

        public Task<Bidding<Guid>> Add(AuditLog auditLog, Bidding<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, Bidding<Guid> entity) => Call(c => c.Update(auditLog, entity));

        /// <summary>
        /// Returns a Task with no result. The email string is only handed on to the contract's
        /// ExportBidding.
        /// </summary>
        public Task ExportBidding(AuditLog auditLog, Guid Id, string email) => Call(c => c.ExportBidding(auditLog, Id, email));
    }
}
