/*
 * Client for RehabilitateReason records: each member wraps the same-named
 * IRehabilitateReasonService operation in a lambda and returns the task produced by the inherited
 * Call helper, with its arguments forwarded unchanged.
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
    public class RehabilitateReasonService : ServiceAgent<IRehabilitateReasonService>, IRehabilitateReasonService
    {
        public RehabilitateReasonService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<RehabilitateReason<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<GridResult<RehabilitateReason<Guid>>> GetList(GridOptions options) => Call(c => c.GetList(options));

        /// <summary>
        /// Only the writes carry an AuditLog, and Add is the one write that returns an entity, as
        /// handed back by the contract.
        /// </summary>
        public Task<RehabilitateReason<Guid>> Add(AuditLog auditLog, RehabilitateReason<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, RehabilitateReason<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, RehabilitateReason<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
