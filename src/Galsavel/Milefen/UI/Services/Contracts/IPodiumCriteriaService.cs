/*
 * WCF CRUD contract for podium criteria, with unaudited reads, audited writes and a second,
 * parameterless list.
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
    public interface IPodiumCriteriaService
    {
        [OperationContract]
        Task<PodiumCriteria<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<PodiumCriteria<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<PodiumCriteria<Guid>> Add(AuditLog auditLog, PodiumCriteria<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, PodiumCriteria<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, PodiumCriteria<Guid> entity);
        /// <summary>
        /// This overload of GetList is published as GetAll so its wire name stays unique. It takes
        /// no options and no AuditLog.
        /// </summary>
        [OperationContract(Name = "GetAll")]
        Task<GridResult<PodiumCriteria<Guid>>> GetList();
    }
}
