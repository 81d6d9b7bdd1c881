using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class HistoricalConsumptionNoSQLService : ServiceAgent<IHistoricalConsumptionNoSQLService>, IHistoricalConsumptionNoSQLService
    {
        public HistoricalConsumptionNoSQLService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
