/*
 * Client for historical consumption data: a SKU lookup, two multi-parameter average queries, a
 * paged query and a validation call, all forwarded to IHistoricalConsumptionService through the
 * inherited Call.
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
    public class HistoricalConsumptionService : ServiceAgent<IHistoricalConsumptionService>, IHistoricalConsumptionService
    {
        public HistoricalConsumptionService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<HistoricalConsumption<Guid>>> GetListHC(string ProductSKU) => Call(c => c.GetListHC(ProductSKU));

        /// <summary>
        /// GetListMultipleParams and GetListMultipleParams2 share one signature but call separate
        /// remote operations.
        /// </summary>
        public Task<GridResult<AverageInfo>> GetListMultipleParams(List<string> parameters) => Call(c => c.GetListMultipleParams(parameters));

        public Task<GridResult<AverageInfo>> GetListMultipleParams2(List<string> parameters) => Call(c => c.GetListMultipleParams2(parameters));

        /// <summary>
        /// Sends a QueryDefinition with optional paging; a null options value is forwarded as null.
        /// </summary>
        public Task<GridResult<HistoricalConsumption<Guid>>> GetListPagingQuery(QueryDefinition query, GridOptions options = null) => Call(c => c.GetListPagingQuery(query, options));

        /// <summary>
        /// Passes the StructureXLS rows together with the user's id and email, and only completion
        /// comes back.
        /// </summary>
        public Task ValidateHistoricalConsumption(List<StructureXLS> rows, Guid UserID, string email) => Call(c => c.ValidateHistoricalConsumption(rows, UserID, email));
    }
}
