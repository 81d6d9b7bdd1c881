using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class TemplatePodiumCriteriaTemplateService : CrudService<TemplatePodiumCriteriaTemplate<Guid>>, ITemplatePodiumCriteriaTemplateService
    {
        public TemplatePodiumCriteriaTemplateService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The criteria of a template.
        /// </summary>
        public Task<GridResult<TemplatePodiumCriteriaTemplate<Guid>>> GetListParent(Guid Id)
        {
            return Task.FromResult(Store.Grid(Store.All<TemplatePodiumCriteriaTemplate<Guid>>().Where(r => r.PodiumCriteriaTemplate?.PodiumCriteriaTemplateID == Id), null));
        }
    }
}
