using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class CompanyTypeLicenseService : ServiceAgent<ICompanyTypeLicenseService>, ICompanyTypeLicenseService
    {
        public CompanyTypeLicenseService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
