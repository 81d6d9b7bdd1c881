using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class PodiumCriteriaService : CrudService<PodiumCriteria<Guid>>, IPodiumCriteriaService
    {
        public PodiumCriteriaService(Store store) : base(store)
        {
        }
    }
}
