/*
 * ServiceAgent-based client for ISalesExperienceService; its sole member passes endpoint and proxy
 * settings to the base constructor.
 */
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class SalesExperienceService : ServiceAgent<ISalesExperienceService>, ISalesExperienceService
    {
        public SalesExperienceService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
