using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PurchaseOrderStatusService : ServiceAgent<IPurchaseOrderStatusService>, IPurchaseOrderStatusService
    {
        public PurchaseOrderStatusService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
