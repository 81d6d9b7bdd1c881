using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CompanyTypeServices : CrudService<CompanyType<Guid>>, ICompanyTypeServices
    {
        public CompanyTypeServices(Store store) : base(store)
        {
        }
    }
}
