// Stand-in for the maker's backend: the ICompanyAddressService WCF service, over the in-memory store.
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
