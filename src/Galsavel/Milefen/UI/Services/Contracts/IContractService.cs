/*
 * WCF service contract for contracts. List queries return GridResult pages of Contract<Guid>, and
 * every operation takes an AuditLog first and returns a Task that clients can await. Add and
 * Create work on batches and hand back a list rather than a single entity.
 */
using System;
using System.Collections.Generic;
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
        /// <summary>
        /// Published on the wire as GetAudit, so clients must invoke that operation name rather
        /// than Get.
        /// </summary>
        [OperationContract(Name = "GetAudit")]
        Task<Contract<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task Update(AuditLog auditLog, Contract<Guid> entity);
        /// <summary>
        /// Add takes an email alongside the batch, which Create does not; both return a list of
        /// contracts.
        /// </summary>
        [OperationContract]
        Task<List<Contract<Guid>>> Add(AuditLog auditLog, List<Contract<Guid>> entity, string email);
        [OperationContract]
        Task<List<Contract<Guid>>> Create(AuditLog auditLog, List<Contract<Guid>> entity);
        [OperationContract]
        Task<GridResult<Contract<Guid>>> GetListParentOption(AuditLog auditLog, Guid BiddingID, GridOptions options = null);
        [OperationContract]
        Task<GridResult<Contract<Guid>>> GetContractsforPurchaseOrderCreate(AuditLog auditLog, GridOptions options = null);
        [OperationContract]
        Task<GridResult<Contract<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingID, Guid Id, string Value, GridOptions options = null);
    }
}
