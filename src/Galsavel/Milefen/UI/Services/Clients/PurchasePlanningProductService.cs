using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PurchasePlanningProductService : ServiceAgent<IPurchasePlanningProductService>, IPurchasePlanningProductService
    {
        public PurchasePlanningProductService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
