using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PurchaseOrderProductDetailService : ServiceAgent<IPurchaseOrderProductDetailService>, IPurchaseOrderProductDetailService
    {
        public PurchaseOrderProductDetailService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
