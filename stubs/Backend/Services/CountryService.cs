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
