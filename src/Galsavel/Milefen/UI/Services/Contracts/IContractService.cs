using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IContractService
    {
        [OperationContract]
        Task<GridResult<Contract<Guid>>> GetListParent(AuditLog auditLog, Guid ContractStatusID, GridOptions options = null);
        [OperationContract]
        Task<GridResult<Contract<Guid>>> GetContractsforPurchaseOrderCreate(AuditLog auditLog, GridOptions options = null);
    }
}
