/*
 * WCF contract for joined contracts: Add, Delete and two contract-scoped GridResult lists, each
 * taking an AuditLog first. There is no Get or Update.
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
    public interface IJoinContractService
    {
        [OperationContract]
        Task<JoinContract<Guid>> Add(AuditLog auditLog, JoinContract<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, JoinContract<Guid> entity);
        [OperationContract]
        Task<GridResult<JoinContract<Guid>>> GetListParent(AuditLog auditLog, Guid ContractID, GridOptions options = null);
        /// <summary>
        /// Adds a BiddingID and an optional Value to the ContractID filter; C# callers may leave
        /// Value and options as null.
        /// </summary>
        [OperationContract]
        Task<GridResult<JoinContract<Guid>>> GetListParent2(AuditLog auditLog, Guid BiddingID, Guid ContractID, string Value = null, GridOptions options = null);
    }
}
