/*
 * Agent bound to IConfigurationTableService that declares no operations of its own and only hands
 * endpoint and proxyConfig to the ServiceAgent base.
 */
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class ConfigurationTableService : ServiceAgent<IConfigurationTableService>, IConfigurationTableService
    {
        public ConfigurationTableService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
