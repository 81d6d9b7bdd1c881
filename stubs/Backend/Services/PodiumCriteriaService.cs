// Stand-in for the maker's backend: the IPodiumCriteriaService WCF service, over the in-memory store.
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
