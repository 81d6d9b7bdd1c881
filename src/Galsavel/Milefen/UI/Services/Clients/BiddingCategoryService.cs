using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class BiddingCategoryService : ServiceAgent<IBiddingCategoryService>, IBiddingCategoryService
    {
        public BiddingCategoryService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
