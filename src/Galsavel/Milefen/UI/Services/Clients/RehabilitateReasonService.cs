using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class RehabilitateReasonService : ServiceAgent<IRehabilitateReasonService>, IRehabilitateReasonService
    {
        public RehabilitateReasonService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
