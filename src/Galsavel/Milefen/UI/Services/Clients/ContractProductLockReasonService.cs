using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class ContractProductLockReasonService : ServiceAgent<IContractProductLockReasonService>, IContractProductLockReasonService
    {
        public ContractProductLockReasonService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
