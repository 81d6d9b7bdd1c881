using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class AuditEntityCompanyService : ServiceAgent<IAuditEntityCompanyService>, IAuditEntityCompanyService
    {
        public AuditEntityCompanyService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
