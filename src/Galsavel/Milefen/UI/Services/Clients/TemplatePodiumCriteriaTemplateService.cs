/*
 * A client for the template podium-criteria contract. Each operation is forwarded through the
 * inherited Call helper with the same arguments. Only Add, Update and Delete take an AuditLog; the
 * two reads pass identifiers alone.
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
    public class TemplatePodiumCriteriaTemplateService : ServiceAgent<ITemplatePodiumCriteriaTemplateService>, ITemplatePodiumCriteriaTemplateService
    {
        public TemplatePodiumCriteriaTemplateService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Lists the entries under a single PodiumCriteriaTemplateID. There is no GridOptions
        /// argument, so callers cannot shape this list from here.
        /// </summary>
        public Task<GridResult<TemplatePodiumCriteriaTemplate<Guid>>> GetListParent(Guid PodiumCriteriaTemplateID) => Call(c => c.GetListParent(PodiumCriteriaTemplateID));

        /// <summary>
        /// Reads one entry by Id and, unlike the three write methods, sends no audit record.
        /// </summary>
        public Task<TemplatePodiumCriteriaTemplate<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<TemplatePodiumCriteriaTemplate<Guid>> Add(AuditLog auditLog, TemplatePodiumCriteriaTemplate<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, TemplatePodiumCriteriaTemplate<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, TemplatePodiumCriteriaTemplate<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
