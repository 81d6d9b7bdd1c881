/*
 * Client for podium criteria templates that matches the podium criteria client member for member.
 * Each call is a lambda on IPodiumCriteriaTemplateService, passed to the inherited Call helper
 * with its arguments unchanged.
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
    public class PodiumCriteriaTemplateService : ServiceAgent<IPodiumCriteriaTemplateService>, IPodiumCriteriaTemplateService
    {
        public PodiumCriteriaTemplateService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<PodiumCriteriaTemplate<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        /// <summary>
        /// GetList(options) and the parameterless GetList are separate contract operations, so
        /// choosing one here selects which one is invoked, with no fallback between them.
        /// </summary>
        public Task<GridResult<PodiumCriteriaTemplate<Guid>>> GetList(GridOptions options) => Call(c => c.GetList(options));

        public Task<PodiumCriteriaTemplate<Guid>> Add(AuditLog auditLog, PodiumCriteriaTemplate<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, PodiumCriteriaTemplate<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, PodiumCriteriaTemplate<Guid> entity) => Call(c => c.Delete(auditLog, entity));

        public Task<GridResult<PodiumCriteriaTemplate<Guid>>> GetList() => Call(c => c.GetList());
    }
}
