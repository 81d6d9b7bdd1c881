/*
 * Sends podium-criteria listing, add and delete requests for a bidding to
 * IBiddingPodiumCriteriaService. Each call is a one-line lambda run through the inherited Call
 * helper, with no validation or transformation of the arguments.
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
    public class BiddingPodiumCriteriaService : ServiceAgent<IBiddingPodiumCriteriaService>, IBiddingPodiumCriteriaService
    {
        public BiddingPodiumCriteriaService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Arguments keep the contract's order: the audit log first, then the parent Id, then the
        /// optional grid options, which default to null.
        /// </summary>
        public Task<GridResult<BiddingPodiumCriteria<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null) => Call(c => c.GetListByIdOptionTwo(auditLog, Id, options));

        public Task<BiddingPodiumCriteria<Guid>> Add(AuditLog auditLog, BiddingPodiumCriteria<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Delete(AuditLog auditLog, BiddingPodiumCriteria<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
