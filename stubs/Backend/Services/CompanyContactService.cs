// Stand-in for the maker's backend: the ICompanyContactService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CompanyContactService : CrudService<CompanyContact<Guid>>, ICompanyContactService
    {
        public CompanyContactService(Store store) : base(store)
        {
        }
    }
}
