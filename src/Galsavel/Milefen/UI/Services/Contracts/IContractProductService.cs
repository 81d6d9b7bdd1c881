/*
 * A WCF contract for the products of a contract: a single read, an update, a list by ContractID
 * and a list filtered by supplier, contract and Value, each with an AuditLog.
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
    public interface IContractProductService
    {
        /// <summary>
        /// Published as GetAudit, so the service operation must carry that name.
        /// </summary>
        [OperationContract(Name = "GetAudit")]
        Task<ContractProduct<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task Update(AuditLog auditLog, ContractProduct<Guid> entity);
        [OperationContract]
        Task<GridResult<ContractProduct<Guid>>> GetListParent(AuditLog auditLog, Guid ContractID, GridOptions options = null);
        [OperationContract]
        Task<GridResult<ContractProduct<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid SupplierID, Guid ContractID, string Value = null, GridOptions options = null);
    }
}
