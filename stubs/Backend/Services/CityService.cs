// Stand-in for the maker's backend: the ICityService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CityService : CrudService<City<Guid>>, ICityService
    {
        public CityService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The cities of a geographical state.
        /// </summary>
        public Task<GridResult<City<Guid>>> GetListByIdOptionTwo(Guid Id, GridOptions options = null)
        {
            var rows = Store.All<City<Guid>>().Where(c => c.GeographicalState?.GeographicalStateID == Id);
            return Task.FromResult(Store.Grid(rows, options));
        }
    }
}
