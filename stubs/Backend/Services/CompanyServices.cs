using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CompanyServices : CrudService<Company<Guid>>, ICompanyServices
    {
        public CompanyServices(Store store) : base(store)
        {
        }

        /// <summary>
        /// The company that uses the platform.
        /// </summary>
        public Task<Company<Guid>> GetFirst(AuditLog auditLog)
        {
            return Task.FromResult(Store.All<Company<Guid>>().FirstOrDefault());
        }
    }
}
