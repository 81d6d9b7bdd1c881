// Stand-in for the maker's backend: the ICompanyServices WCF service, over the in-memory store.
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
        /// The company of the audit entry (or else the first one), with its addresses and
        /// contacts; null when there is none.
        /// </summary>
        public Task<Company<Guid>> GetFirst(AuditLog auditLog)
        {
            var companies = Store.All<Company<Guid>>();
            var company = companies.FirstOrDefault(c => c.CompanyID == auditLog?.CompanyID) ?? companies.FirstOrDefault();
            if (company != null)
            {
                company.CompanyAddress = Store.All<CompanyAddress<Guid>>().Where(a => a.CompanyID == company.CompanyID).ToList();
                company.CompanyContact = Store.All<CompanyContact<Guid>>().Where(c => c.CompanyID == company.CompanyID).ToList();
            }
            return Task.FromResult(company);
        }
    }
}
