// Stand-in for the maker's backend: the IHistoricalConsumptionNoSQLService WCF service, over the in-memory store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.PurchasePlanning;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    /// <summary>
    /// The document-store side of the historical consumption: averages, chart series, reading in
    /// chunks with a continuation token, and saving a checked upload.
    /// </summary>
    public class HistoricalConsumptionNoSQLService : IHistoricalConsumptionNoSQLService
    {
        private readonly Store _store;

        public HistoricalConsumptionNoSQLService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// Per product ([skus comma-separated, period type, number of last periods]): the mean
        /// consumption per period over those periods (XAxis = SKU).
        /// </summary>
        public Task<List<AverageInfo>> GetAverageData(List<object> parameters)
        {
            var periodType = HistoricalConsumptionService.At(parameters, 1);
            var count = HistoricalConsumptionService.At(parameters, 2);
            var result = HistoricalConsumptionService.At(parameters, 0).Split(',').Select(s => s.Trim()).Where(s => s != "").Distinct()
                .Select(sku =>
                {
                    var series = HistoricalConsumptionService.Last(HistoricalConsumptionService.Series(_store, sku, periodType, "", ""), count);
                    return new AverageInfo { XAxis = sku, Average = series.Count == 0 ? 0 : Math.Round(series.Average(s => s.Average), 2) };
                })
                .ToList();
            return Task.FromResult(result);
        }

        /// <summary>
        /// Consumption per period of a product for some entities and diagnoses:
        /// [sku, period type, entity codes, diagnosis codes].
        /// </summary>
        public Task<List<AverageInfo>> GetChartFilterInfo(List<object> parameters)
        {
            return Task.FromResult(HistoricalConsumptionService.Series(_store, HistoricalConsumptionService.At(parameters, 0), HistoricalConsumptionService.At(parameters, 1),
                HistoricalConsumptionService.At(parameters, 2), HistoricalConsumptionService.At(parameters, 3)));
        }

        /// <summary>
        /// One chunk of rows ([chunk size, continuation token or null]); the key is the token of
        /// the next chunk, null after the last one.
        /// </summary>
        public Task<KeyValuePair<string, List<HistoricalConsumption<Guid>>>> GetAll(List<object> parameters)
        {
            int.TryParse(HistoricalConsumptionService.At(parameters, 0), out var size);
            int.TryParse(HistoricalConsumptionService.At(parameters, 1), out var offset);
            var rows = _store.All<HistoricalConsumption<Guid>>().OrderBy(h => h.EntryDate).ThenBy(h => h.HistoricalConsumptionID).ToList();
            var chunk = rows.Skip(offset).Take(size > 0 ? size : rows.Count).ToList();
            string next = offset + chunk.Count < rows.Count ? (offset + chunk.Count).ToString(CultureInfo.InvariantCulture) : null;
            return Task.FromResult(new KeyValuePair<string, List<HistoricalConsumption<Guid>>>(next, chunk));
        }

        /// <summary>
        /// control 1 keeps the rows of the last checked upload; any other value discards them.
        /// Returns the number of rows kept.
        /// </summary>
        public Task<int> SaveMassive(int control)
        {
            List<HistoricalConsumption<Guid>> rows;
            lock (HistoricalConsumptionService.Pending)
            {
                rows = HistoricalConsumptionService.Pending.ToList();
                HistoricalConsumptionService.Pending.Clear();
            }
            if (control != 1) return Task.FromResult(0);
            if (rows.Count == 0) throw Store.Fault("No hay datos validados para guardar");
            foreach (var row in rows) _store.Add(row);
            return Task.FromResult(rows.Count);
        }
    }
}
