/*
 * WCF CRUD contract for podium criteria templates. The reads skip the AuditLog, the writes require
 * it, and there is an extra parameterless list.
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
    public interface IPodiumCriteriaTemplateService
    {
        [OperationContract]
        Task<PodiumCriteriaTemplate<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<PodiumCriteriaTemplate<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<PodiumCriteriaTemplate<Guid>> Add(AuditLog auditLog, PodiumCriteriaTemplate<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, PodiumCriteriaTemplate<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, PodiumCriteriaTemplate<Guid> entity);
        /// <summary>
        /// This parameterless GetList overload is published as GetAll, because WCF needs a distinct
        /// name for each operation in a contract.
        /// </summary>
        [OperationContract(Name = "GetAll")]
        Task<GridResult<PodiumCriteriaTemplate<Guid>>> GetList();
    }
}
