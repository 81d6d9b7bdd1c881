using System.ServiceModel;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IHistoricalConsumptionNoSQLService
    {
    }
}
