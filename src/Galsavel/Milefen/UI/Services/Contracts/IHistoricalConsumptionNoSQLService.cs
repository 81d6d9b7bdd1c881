/*
 * WCF contract over historical consumption data whose queries take untyped List<object>
 * parameters. The caller and the implementation must therefore agree on the order and types of the
 * elements.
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
    public interface IHistoricalConsumptionNoSQLService
    {
        [OperationContract]
        Task<List<AverageInfo>> GetAverageData(List<object> parameters);
        [OperationContract]
        Task<List<AverageInfo>> GetChartFilterInfo(List<object> parameters);
        [OperationContract]
        Task<KeyValuePair<string, List<HistoricalConsumption<Guid>>>> GetAll(List<object> parameters);
        /// <summary>
        /// Takes and returns a bare int; no entity crosses this call.
        /// </summary>
        [OperationContract]
        Task<int> SaveMassive(int control);
    }
}
