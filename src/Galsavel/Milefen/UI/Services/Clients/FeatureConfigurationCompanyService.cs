using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class FeatureConfigurationCompanyService : ServiceAgent<IFeatureConfigurationCompanyService>, IFeatureConfigurationCompanyService
    {
        public FeatureConfigurationCompanyService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
