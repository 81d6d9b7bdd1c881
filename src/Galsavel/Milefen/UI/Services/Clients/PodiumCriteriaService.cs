using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PodiumCriteriaService : ServiceAgent<IPodiumCriteriaService>, IPodiumCriteriaService
    {
        public PodiumCriteriaService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
