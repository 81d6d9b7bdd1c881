using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IContractProductService
    {
        [OperationContract]
        Task<GridResult<ContractProduct<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid SupplierID, Guid ContractID, string Value = null, GridOptions options = null);
    }
}
