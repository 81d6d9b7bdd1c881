using System;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CompanyAddressService : CrudService<CompanyAddress<Guid>>, ICompanyAddressService
    {
        public CompanyAddressService(Store store) : base(store)
        {
        }
    }
}
