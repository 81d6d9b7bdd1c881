/*
 * A WCF contract for contract blocks: add, update and a list filtered by ContractID, ProductID and
 * a Value string, all sent with an AuditLog. GridOptions defaults to null.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IContractBlockService
    {
        [OperationContract]
        Task<ContractBlock<Guid>> Add(AuditLog auditLog, ContractBlock<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, ContractBlock<Guid> entity);
        [OperationContract]
        Task<GridResult<ContractBlock<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid ContractID, Guid ProductID, string Value, GridOptions options = null);
    }
}
