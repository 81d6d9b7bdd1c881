/*
 * WCF contract for risk levels keyed by Guid, with five operations: read one, list a grid page,
 * add, update and delete. Only the writes carry an AuditLog, and only Add returns an entity.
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
    public interface IRiskLevelService
    {
        [OperationContract]
        Task<RiskLevel<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<RiskLevel<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<RiskLevel<Guid>> Add(AuditLog auditLog, RiskLevel<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, RiskLevel<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, RiskLevel<Guid> entity);
    }
}
