using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class AwardChangeReasonService : ServiceAgent<IAwardChangeReasonService>, IAwardChangeReasonService
    {
        public AwardChangeReasonService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
