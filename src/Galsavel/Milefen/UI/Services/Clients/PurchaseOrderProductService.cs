using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PurchaseOrderProductService : ServiceAgent<IPurchaseOrderProductService>, IPurchaseOrderProductService
    {
        public PurchaseOrderProductService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
