/*
 * WCF contract for team functions keyed by Guid: read one, list a grid page, and add, update or
 * delete one. Reads take no AuditLog and writes take one first; Add returns an entity, and the
 * other writes return nothing.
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
    public interface ITeamFunctionService
    {
        [OperationContract]
        Task<TeamFunction<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<TeamFunction<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<TeamFunction<Guid>> Add(AuditLog auditLog, TeamFunction<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, TeamFunction<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, TeamFunction<Guid> entity);
    }
}
