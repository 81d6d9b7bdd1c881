using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class GenerateContractReasonService : ServiceAgent<IGenerateContractReasonService>, IGenerateContractReasonService
    {
        public GenerateContractReasonService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
