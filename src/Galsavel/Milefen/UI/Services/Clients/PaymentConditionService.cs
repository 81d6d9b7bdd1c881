/*
 * Gives the UI a typed client for payment conditions: every member wraps the same-named
 * IPaymentConditionService operation in a lambda and hands it to the inherited Call helper,
 * returning whatever task Call produces.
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
    public class PaymentConditionService : ServiceAgent<IPaymentConditionService>, IPaymentConditionService
    {
        /// <summary>
        /// The endpoint and proxy settings go to ServiceAgent unchanged, and this class keeps no
        /// state of its own.
        /// </summary>
        public PaymentConditionService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Get takes no AuditLog; only the three write operations pass one.
        /// </summary>
        public Task<PaymentCondition<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<GridResult<PaymentCondition<Guid>>> GetList(GridOptions options) => Call(c => c.GetList(options));

        public Task<PaymentCondition<Guid>> Add(AuditLog auditLog, PaymentCondition<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, PaymentCondition<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, PaymentCondition<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
