using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class BiddingPodiumCriteriaService : ServiceAgent<IBiddingPodiumCriteriaService>, IBiddingPodiumCriteriaService
    {
        public BiddingPodiumCriteriaService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
