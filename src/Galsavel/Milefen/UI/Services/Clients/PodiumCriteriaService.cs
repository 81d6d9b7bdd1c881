/*
 * Client for podium criteria built on ServiceAgent: each member forwards its arguments untouched
 * to the same-named IPodiumCriteriaService operation through the inherited Call helper. Besides
 * single-record Get and the audited writes, it offers two GetList overloads.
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
    public class PodiumCriteriaService : ServiceAgent<IPodiumCriteriaService>, IPodiumCriteriaService
    {
        public PodiumCriteriaService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<PodiumCriteria<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<GridResult<PodiumCriteria<Guid>>> GetList(GridOptions options) => Call(c => c.GetList(options));

        public Task<PodiumCriteria<Guid>> Add(AuditLog auditLog, PodiumCriteria<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, PodiumCriteria<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, PodiumCriteria<Guid> entity) => Call(c => c.Delete(auditLog, entity));

        /// <summary>
        /// This overload passes no GridOptions, so the rows returned depend on how the contract
        /// handles a call that has no grid options.
        /// </summary>
        public Task<GridResult<PodiumCriteria<Guid>>> GetList() => Call(c => c.GetList());
    }
}
