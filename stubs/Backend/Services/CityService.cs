using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CityService : CrudService<City<Guid>>, ICityService
    {
        public CityService(Store store) : base(store)
        {
        }
    }
}
