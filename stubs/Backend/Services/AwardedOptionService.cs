// Stand-in for the maker's backend: the IAwardedOptionService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class AwardedOptionService : CrudService<AwardedOption<Guid>>, IAwardedOptionService
    {
        public AwardedOptionService(Store store) : base(store)
        {
        }
    }
}
