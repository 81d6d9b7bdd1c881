using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class AddressPurposeService : ServiceAgent<IAddressPurposeService>, IAddressPurposeService
    {
        public AddressPurposeService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
