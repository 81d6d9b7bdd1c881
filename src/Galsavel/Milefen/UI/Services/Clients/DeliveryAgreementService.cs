/*
 * Binds IDeliveryAgreementService to ServiceAgent using the given endpoint and proxy settings, and
 * adds no operations of its own.
 */
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class DeliveryAgreementService : ServiceAgent<IDeliveryAgreementService>, IDeliveryAgreementService
    {
        public DeliveryAgreementService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
