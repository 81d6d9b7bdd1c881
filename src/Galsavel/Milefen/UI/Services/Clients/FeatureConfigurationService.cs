/*
 * Binds IFeatureConfigurationService to ServiceAgent using the given endpoint and proxy settings,
 * and adds no operations of its own.
 */
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class FeatureConfigurationService : ServiceAgent<IFeatureConfigurationService>, IFeatureConfigurationService
    {
        public FeatureConfigurationService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
