// Stand-in for the maker's backend: the IPodiumCriteriaTemplateService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class PodiumCriteriaTemplateService : CrudService<PodiumCriteriaTemplate<Guid>>, IPodiumCriteriaTemplateService
    {
        public PodiumCriteriaTemplateService(Store store) : base(store)
        {
        }

        /// <summary>
        /// A template needs a name.
        /// </summary>
        public override Task<PodiumCriteriaTemplate<Guid>> Add(AuditLog auditLog, PodiumCriteriaTemplate<Guid> entity)
        {
            RequireName(entity);
            return base.Add(auditLog, entity);
        }

        public override Task Update(AuditLog auditLog, PodiumCriteriaTemplate<Guid> entity)
        {
            RequireName(entity);
            return base.Update(auditLog, entity);
        }

        /// <summary>
        /// Deletes the template with the criteria assigned to it.
        /// </summary>
        public override Task Delete(AuditLog auditLog, PodiumCriteriaTemplate<Guid> entity)
        {
            Store.Delete<PodiumCriteriaTemplate<Guid>>(entity.PodiumCriteriaTemplateID);
            foreach (var criterion in Store.All<TemplatePodiumCriteriaTemplate<Guid>>().Where(t => t.PodiumCriteriaTemplate?.PodiumCriteriaTemplateID == entity.PodiumCriteriaTemplateID))
            {
                Store.Delete<TemplatePodiumCriteriaTemplate<Guid>>(criterion.TemplatePodiumCriteriaTemplateID);
            }
            return Task.CompletedTask;
        }

        private static void RequireName(PodiumCriteriaTemplate<Guid> entity)
        {
            if (string.IsNullOrWhiteSpace(entity.PodiumCriteriaTemplateName)) throw Store.Fault("El nombre de la plantilla es obligatorio");
        }
    }
}
