// Stand-in for the maker's backend: the ICustomerService WCF service, over the in-memory store.
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CustomerService : CrudService<Customer<Guid>>, ICustomerService
    {
        public CustomerService(Store store) : base(store)
        {
        }

        /// <summary>
        /// An unknown or empty id gives a blank customer (CustomerID empty): the web site opens
        /// the form of a new customer with it.
        /// </summary>
        public new Task<Customer<Guid>> Get(AuditLog auditLog, Guid Id)
        {
            return Task.FromResult(Store.Get<Customer<Guid>>(Id) ?? new Customer<Guid>());
        }
    }
}
