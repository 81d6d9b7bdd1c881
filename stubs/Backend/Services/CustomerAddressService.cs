// Stand-in for the maker's backend: the ICustomerAddressService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CustomerAddressService : CrudService<CustomerAddress<Guid>>, ICustomerAddressService
    {
        public CustomerAddressService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The addresses of one customer.
        /// </summary>
        public Task<GridResult<CustomerAddress<Guid>>> GetListPaginadoById(AuditLog auditLog, Guid Id, GridOptions options = null)
        {
            var rows = Store.All<CustomerAddress<Guid>>().Where(a => a.Customer?.CustomerID == Id);
            return Task.FromResult(Store.Grid(rows, options));
        }
    }
}
