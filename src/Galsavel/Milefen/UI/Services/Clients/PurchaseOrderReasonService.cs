using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PurchaseOrderReasonService : ServiceAgent<IPurchaseOrderReasonService>, IPurchaseOrderReasonService
    {
        public PurchaseOrderReasonService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
