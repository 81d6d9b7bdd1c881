// Stand-in for the maker's backend: the ICustomerContactService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CustomerContactService : CrudService<CustomerContact<Guid>>, ICustomerContactService
    {
        public CustomerContactService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The contacts of one customer (the contact's CustomerID holds the customer).
        /// </summary>
        public Task<GridResult<CustomerContact<Guid>>> GetListPaginadoById(AuditLog auditLog, Guid Id, GridOptions options = null)
        {
            var rows = Store.All<CustomerContact<Guid>>().Where(c => c.CustomerID?.CustomerID == Id);
            return Task.FromResult(Store.Grid(rows, options));
        }
    }
}
