/*
 * Forwards bidding-customer add, list-by-id and delete calls to IBiddingCustomerService through
 * the inherited Call helper. Every method builds a lambda over its own parameters and returns
 * Call's Task without checking or changing any argument.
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
    public class BiddingCustomerService : ServiceAgent<IBiddingCustomerService>, IBiddingCustomerService
    {
        /// <summary>
        /// endpoint and proxyConfig go straight to the ServiceAgent base constructor, and this
        /// class keeps no fields of its own.
        /// </summary>
        public BiddingCustomerService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<BiddingCustomer<Guid>> Add(AuditLog auditLog, BiddingCustomer<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task<GridResult<BiddingCustomer<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null) => Call(c => c.GetListByIdOptionTwo(auditLog, Id, options));

        public Task Delete(AuditLog auditLog, BiddingCustomer<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
