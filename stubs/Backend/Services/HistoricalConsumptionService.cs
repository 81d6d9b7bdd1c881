// Stand-in for the maker's backend: the IHistoricalConsumptionService WCF service, over the in-memory store.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.PurchasePlanning;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    /// <summary>
    /// Historical consumption of the products: the rows, their series per period, and the check
    /// of an uploaded spreadsheet, whose rows wait in Pending until SaveMassive keeps them.
    /// Periods ("average" parameter): 1 month (yyyy-MM), 2 quarter (yyyy-Tn), 3 year (yyyy).
    /// </summary>
    public class HistoricalConsumptionService : IHistoricalConsumptionService
    {
        internal static readonly List<HistoricalConsumption<Guid>> Pending = new List<HistoricalConsumption<Guid>>();
        private readonly Store _store;

        public HistoricalConsumptionService(Store store)
        {
            _store = store;
        }

        public Task<GridResult<HistoricalConsumption<Guid>>> GetListHC(string ProductSKU)
        {
            var rows = _store.All<HistoricalConsumption<Guid>>().Where(h => h.ProductSKU == ProductSKU).OrderBy(h => h.EntryDate);
            return Task.FromResult(Store.Grid(rows, null));
        }

        /// <summary>
        /// Consumption per period of a product: [sku, number of last periods (empty for all), period type].
        /// </summary>
        public Task<GridResult<AverageInfo>> GetListMultipleParams(List<string> parameters)
        {
            var series = Series(_store, At(parameters, 0), At(parameters, 2), "", "");
            return Task.FromResult(Store.Grid(Last(series, At(parameters, 1)), null));
        }

        /// <summary>
        /// Consumption per period of a product for some entities and diagnoses:
        /// [sku, period type, entity codes, diagnosis codes] (codes comma-separated, empty for all).
        /// </summary>
        public Task<GridResult<AverageInfo>> GetListMultipleParams2(List<string> parameters)
        {
            return Task.FromResult(Store.Grid(Series(_store, At(parameters, 0), At(parameters, 1), At(parameters, 2), At(parameters, 3)), null));
        }

        public Task<GridResult<HistoricalConsumption<Guid>>> GetListPagingQuery(QueryDefinition query, GridOptions options = null)
        {
            var rows = _store.All<HistoricalConsumption<Guid>>().OrderBy(h => h.EntryDate);
            return Task.FromResult(Store.Grid(rows, Options(query, query?.QueryData)));
        }

        /// <summary>
        /// Checks the rows of an upload (product in the catalogue, quantity, entry date); any
        /// wrong row refuses the whole file, naming the rows. A valid file waits for SaveMassive.
        /// </summary>
        public Task ValidateHistoricalConsumption(List<StructureXLS> rows, Guid UserID, string email)
        {
            var skus = _store.All<Product<Guid>>().Select(p => p.ProductSKU).ToList();
            var errors = new List<string>();
            var valid = new List<HistoricalConsumption<Guid>>();
            foreach (var row in rows ?? new List<StructureXLS>())
            {
                var rowErrors = new List<string>();
                if (!skus.Contains(row.ProductSKU?.Trim())) rowErrors.Add($"el producto '{row.ProductSKU}' no existe");
                if (!decimal.TryParse(row.Quantity, NumberStyles.Number, CultureInfo.InvariantCulture, out var quantity) || quantity < 0) rowErrors.Add($"la cantidad '{row.Quantity}' no es válida");
                var entryDate = DateTime.MinValue;
                if (!DateTime.TryParseExact($"{row.Entry_Year}-{row.Entry_Month}-{row.Entry_Day}", "yyyy-M-d", CultureInfo.InvariantCulture, DateTimeStyles.None, out entryDate))
                {
                    rowErrors.Add("la fecha de ingreso no es válida");
                }
                if (rowErrors.Count > 0)
                {
                    errors.Add($"Fila {row.Fila}: " + string.Join(", ", rowErrors));
                    continue;
                }
                valid.Add(new HistoricalConsumption<Guid>
                {
                    HistoricalConsumptionID = Guid.NewGuid(),
                    EntityCode = row.EntityCode,
                    EntityName = row.EntityName,
                    DiagnosisCode = row.DiagnosisCode,
                    DiagnosisName = row.DiagnosisName,
                    ProductSKU = row.ProductSKU.Trim(),
                    Quantity = quantity,
                    EntryDate = entryDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                });
            }
            if (valid.Count == 0 && errors.Count == 0) errors.Add("El archivo no contiene información");
            if (errors.Count > 0) throw Store.Fault(string.Join("; ", errors));
            lock (Pending)
            {
                Pending.Clear();
                Pending.AddRange(valid);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Grid options from a query: its fields as text filters, its sorts, and its page when
        /// PageSize is set.
        /// </summary>
        internal static GridOptions Options(QueryDefinition query, IEnumerable<QueryValues> filters)
        {
            return new GridOptions
            {
                Filters = (filters ?? new List<QueryValues>()).Select(q => new Filter { IsString = true, FilterDetail = new FilterDetail { Field = q.Field, Value = q.Value } }).ToList(),
                Sorts = (query?.SortData ?? new List<QueryValues>()).Select(q => new Sort { Field = q.Field, OrderBy = q.Option == QueryOptions.Descending ? OrderOption.Descending : OrderOption.Ascending }).ToList(),
                Paging = query != null && query.PageSize > 0 ? new Paging { Page = query.Page, Size = query.PageSize } : null
            };
        }

        /// <summary>
        /// Consumption of the products (comma-separated SKUs) per period, oldest first, only of
        /// the given entity and diagnosis codes when some are given.
        /// </summary>
        internal static List<AverageInfo> Series(Store store, string skus, string periodType, string entities, string diagnosis)
        {
            var products = Codes(skus);
            var entityCodes = Codes(entities);
            var diagnosisCodes = Codes(diagnosis);
            return store.All<HistoricalConsumption<Guid>>()
                .Where(h => products.Contains(h.ProductSKU))
                .Where(h => entityCodes.Count == 0 || entityCodes.Contains(h.EntityCode))
                .Where(h => diagnosisCodes.Count == 0 || diagnosisCodes.Contains(h.DiagnosisCode))
                .GroupBy(h => Period(DateTime.Parse(h.EntryDate, CultureInfo.InvariantCulture), periodType))
                .OrderBy(g => g.Key)
                .Select(g => new AverageInfo { XAxis = g.Key, Average = g.Sum(h => h.Quantity) })
                .ToList();
        }

        /// <summary>
        /// The last periods of a series; a count that is not a positive number keeps them all.
        /// </summary>
        internal static List<AverageInfo> Last(List<AverageInfo> series, string count)
        {
            return int.TryParse(count, out var n) && n > 0 ? series.Skip(Math.Max(0, series.Count - n)).ToList() : series;
        }

        internal static string At<T>(List<T> parameters, int index)
        {
            return parameters != null && index < parameters.Count ? Convert.ToString(parameters[index], CultureInfo.InvariantCulture) ?? "" : "";
        }

        private static List<string> Codes(string text)
        {
            return (text ?? "").Split(',').Select(c => c.Trim()).Where(c => c != "").ToList();
        }

        private static string Period(DateTime date, string periodType)
        {
            switch (periodType)
            {
                case "2": return $"{date.Year}-T{(date.Month - 1) / 3 + 1}";
                case "3": return date.Year.ToString();
                default: return date.ToString("yyyy-MM");
            }
        }
    }
}
