using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class PodiumCriteriaTemplateService : CrudService<PodiumCriteriaTemplate<Guid>>, IPodiumCriteriaTemplateService
    {
        public PodiumCriteriaTemplateService(Store store) : base(store)
        {
        }
    }
}
