// Stand-in for the maker's backend: the ISupplierContactService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class SupplierContactService : CrudService<SupplierContact<Guid>>, ISupplierContactService
    {
        public SupplierContactService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The contacts of one supplier.
        /// </summary>
        public Task<GridResult<SupplierContact<Guid>>> GetListPaginadoById(Guid Id, GridOptions options)
        {
            return Task.FromResult(Store.Grid(Store.All<SupplierContact<Guid>>().Where(c => c.SupplierID?.SupplierID == Id), options));
        }
    }
}
