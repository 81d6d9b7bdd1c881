using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class HistoricalConsumptionService : ServiceAgent<IHistoricalConsumptionService>, IHistoricalConsumptionService
    {
        public HistoricalConsumptionService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
