/*
 * WCF contract for historical consumption. Its queries are keyed by a SKU string, by lists of
 * strings or by a QueryDefinition, and each returns a GridResult. A validation operation returns
 * no data. No operation here takes an AuditLog.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchasePlanning;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IHistoricalConsumptionService
    {
        [OperationContract]
        Task<GridResult<HistoricalConsumption<Guid>>> GetListHC(string ProductSKU);
        [OperationContract]
        Task<GridResult<AverageInfo>> GetListMultipleParams(List<string> parameters);
        [OperationContract]
        Task<GridResult<AverageInfo>> GetListMultipleParams2(List<string> parameters);
        [OperationContract]
        Task<GridResult<HistoricalConsumption<Guid>>> GetListPagingQuery(QueryDefinition query, GridOptions options = null);
        /// <summary>
        /// Takes a batch of StructureXLS rows together with a user Id and an email, and returns
        /// nothing to the caller.
        /// </summary>
        [OperationContract]
        Task ValidateHistoricalConsumption(List<StructureXLS> rows, Guid UserID, string email);
    }
}
