/*
 * WCF CRUD contract for contract-generation reasons. The reads need no AuditLog, whereas Add,
 * Update and Delete each take one first.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IGenerateContractReasonService
    {
        [OperationContract]
        Task<GenerateContractReason<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<GenerateContractReason<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<GenerateContractReason<Guid>> Add(AuditLog auditLog, GenerateContractReason<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, GenerateContractReason<Guid> entity);
        /// <summary>
        /// Delete receives the whole entity rather than an Id, and, like Update, it returns no
        /// value.
        /// </summary>
        [OperationContract]
        Task Delete(AuditLog auditLog, GenerateContractReason<Guid> entity);
    }
}
