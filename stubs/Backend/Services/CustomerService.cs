using System;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CustomerService : CrudService<Customer<Guid>>, ICustomerService
    {
        public CustomerService(Store store) : base(store)
        {
        }
    }
}
