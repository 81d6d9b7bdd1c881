/*
 * WCF contract for maintaining rehabilitate reasons keyed by Guid: read one, list a grid page, and
 * add, update or delete one. The reads take no AuditLog; each write takes one first, and only Add
 * hands back an entity.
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
    public interface IRehabilitateReasonService
    {
        [OperationContract]
        Task<RehabilitateReason<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<RehabilitateReason<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<RehabilitateReason<Guid>> Add(AuditLog auditLog, RehabilitateReason<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, RehabilitateReason<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, RehabilitateReason<Guid> entity);
    }
}
