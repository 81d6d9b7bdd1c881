// Stand-in for the maker's backend: the ICompanyTypeLicenseService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CompanyTypeLicenseService : CrudService<CompanyTypeLicense<Guid>>, ICompanyTypeLicenseService
    {
        public CompanyTypeLicenseService(Store store) : base(store)
        {
        }
    }
}
