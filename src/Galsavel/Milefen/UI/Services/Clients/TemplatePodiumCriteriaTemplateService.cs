using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class TemplatePodiumCriteriaTemplateService : ServiceAgent<ITemplatePodiumCriteriaTemplateService>, ITemplatePodiumCriteriaTemplateService
    {
        public TemplatePodiumCriteriaTemplateService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
