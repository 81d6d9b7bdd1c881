/*
 * Client for historical consumption queries that take loosely typed parameter lists: three queries
 * and SaveMassive, each forwarded to IHistoricalConsumptionNoSQLService through the inherited
 * Call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchasePlanning;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class HistoricalConsumptionNoSQLService : ServiceAgent<IHistoricalConsumptionNoSQLService>, IHistoricalConsumptionNoSQLService
    {
        public HistoricalConsumptionNoSQLService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// The List&lt;object&gt; goes across as given. Its order and element types are whatever
        /// the remote operation expects, with no checks here.
        /// </summary>
        public Task<List<AverageInfo>> GetAverageData(List<object> parameters) => Call(c => c.GetAverageData(parameters));

        public Task<List<AverageInfo>> GetChartFilterInfo(List<object> parameters) => Call(c => c.GetChartFilterInfo(parameters));

        /// <summary>
        /// Yields a single KeyValuePair that pairs a string key with a list of
        /// HistoricalConsumption rows.
        /// </summary>
        public Task<KeyValuePair<string, List<HistoricalConsumption<Guid>>>> GetAll(List<object> parameters) => Call(c => c.GetAll(parameters));

        public Task<int> SaveMassive(int control) => Call(c => c.SaveMassive(control));
    }
}
