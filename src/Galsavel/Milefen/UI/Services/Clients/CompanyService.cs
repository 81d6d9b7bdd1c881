using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class CompanyService : ServiceAgent<ICompanyServices>, ICompanyServices
    {
        public CompanyService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<Company<Guid>> GetFirst(AuditLog auditLog) => Call(c => c.GetFirst(auditLog));
    }
}
