// Stand-in for the maker's backend: the ICountryService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CountryService : CrudService<Country<Guid>>, ICountryService
    {
        public CountryService(Store store) : base(store)
        {
        }
    }
}
