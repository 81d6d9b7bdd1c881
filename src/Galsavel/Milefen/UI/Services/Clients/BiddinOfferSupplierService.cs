using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class BiddinOfferSupplierService : ServiceAgent<IBiddinOfferSupplierService>, IBiddinOfferSupplierService
    {
        public BiddinOfferSupplierService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
