using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PodiumCriteriaTemplateService : ServiceAgent<IPodiumCriteriaTemplateService>, IPodiumCriteriaTemplateService
    {
        public PodiumCriteriaTemplateService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
