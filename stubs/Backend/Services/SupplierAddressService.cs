// Stand-in for the maker's backend: the ISupplierAddressService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class SupplierAddressService : CrudService<SupplierAddress<Guid>>, ISupplierAddressService
    {
        public SupplierAddressService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The addresses of one supplier.
        /// </summary>
        public Task<GridResult<SupplierAddress<Guid>>> GetListPaginadoById(Guid Id, GridOptions options)
        {
            return Task.FromResult(Store.Grid(Store.All<SupplierAddress<Guid>>().Where(c => c.Supplier?.SupplierID == Id), options));
        }
    }
}
