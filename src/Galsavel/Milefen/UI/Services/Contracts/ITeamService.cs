/*
 * WCF contract for teams keyed by Guid: read one, list a grid page, add, update and delete. Every
 * operation, the reads included, takes an AuditLog first, and only Add hands an entity back.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Team;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface ITeamService
    {
        [OperationContract]
        Task<Team<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task<GridResult<Team<Guid>>> GetList(AuditLog auditLog, GridOptions options);
        [OperationContract]
        Task<Team<Guid>> Add(AuditLog auditLog, Team<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, Team<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, Team<Guid> entity);
    }
}
