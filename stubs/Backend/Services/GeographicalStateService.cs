// Stand-in for the maker's backend: the IGeographicalStateService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class GeographicalStateService : CrudService<GeographicalState<Guid>>, IGeographicalStateService
    {
        public GeographicalStateService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The geographical states of a country.
        /// </summary>
        public Task<GridResult<GeographicalState<Guid>>> GetListParent(Guid Id, GridOptions options = null)
        {
            var rows = Store.All<GeographicalState<Guid>>().Where(s => s.Country?.CountryID == Id);
            return Task.FromResult(Store.Grid(rows, options));
        }
    }
}
