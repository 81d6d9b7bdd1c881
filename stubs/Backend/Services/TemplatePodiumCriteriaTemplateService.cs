// Stand-in for the maker's backend: the ITemplatePodiumCriteriaTemplateService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class TemplatePodiumCriteriaTemplateService : CrudService<TemplatePodiumCriteriaTemplate<Guid>>, ITemplatePodiumCriteriaTemplateService
    {
        public TemplatePodiumCriteriaTemplateService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The criteria of one template.
        /// </summary>
        public Task<GridResult<TemplatePodiumCriteriaTemplate<Guid>>> GetListParent(Guid PodiumCriteriaTemplateID)
        {
            var rows = Store.All<TemplatePodiumCriteriaTemplate<Guid>>().Where(t => t.PodiumCriteriaTemplate?.PodiumCriteriaTemplateID == PodiumCriteriaTemplateID);
            return Task.FromResult(Store.Grid(rows, null));
        }

        /// <summary>
        /// Adds a criterion to an existing template; a criterion the template already has is
        /// refused.
        /// </summary>
        public override Task<TemplatePodiumCriteriaTemplate<Guid>> Add(AuditLog auditLog, TemplatePodiumCriteriaTemplate<Guid> entity)
        {
            Check(entity);
            return base.Add(auditLog, entity);
        }

        public override Task Update(AuditLog auditLog, TemplatePodiumCriteriaTemplate<Guid> entity)
        {
            Check(entity);
            return base.Update(auditLog, entity);
        }

        private void Check(TemplatePodiumCriteriaTemplate<Guid> entity)
        {
            var templateID = entity.PodiumCriteriaTemplate?.PodiumCriteriaTemplateID ?? Guid.Empty;
            var criteriaID = entity.PodiumCriteria?.PodiumCriteriaID ?? Guid.Empty;
            if (Store.Get<PodiumCriteriaTemplate<Guid>>(templateID) == null) throw Store.Fault("La plantilla no existe");
            if (Store.Get<PodiumCriteria<Guid>>(criteriaID) == null) throw Store.Fault("Seleccione un criterio");
            if (Store.All<TemplatePodiumCriteriaTemplate<Guid>>().Any(t => t.TemplatePodiumCriteriaTemplateID != entity.TemplatePodiumCriteriaTemplateID
                && t.PodiumCriteriaTemplate?.PodiumCriteriaTemplateID == templateID && t.PodiumCriteria?.PodiumCriteriaID == criteriaID))
            {
                throw Store.Fault("El criterio ya existe en la plantilla");
            }
        }
    }
}
