// Stand-in for the maker's backend: the IRiskLevelService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class RiskLevelService : CrudService<RiskLevel<Guid>>, IRiskLevelService
    {
        public RiskLevelService(Store store) : base(store)
        {
        }
    }
}
