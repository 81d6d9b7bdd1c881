/*
 * Read-only agent for bidding statuses with two GetList overloads, one with GridOptions and one
 * without. Each forwards to the matching IBiddingStatusService overload through the inherited Call
 * helper.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class BiddingStatusService : ServiceAgent<IBiddingStatusService>, IBiddingStatusService
    {
        public BiddingStatusService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// This overload calls the contract's GetList that takes no options; it does not call the
        /// other overload with null.
        /// </summary>
        public Task<GridResult<BiddingStatus<Guid>>> GetList(AuditLog auditLog) => Call(c => c.GetList(auditLog));

        public Task<GridResult<BiddingStatus<Guid>>> GetList(AuditLog auditLog, GridOptions options) => Call(c => c.GetList(auditLog, options));
    }
}
