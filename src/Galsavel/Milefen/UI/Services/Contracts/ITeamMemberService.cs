/*
 * WCF contract for team members keyed by Guid: read one, list a grid page, list by team, add,
 * update and delete. Every operation takes an AuditLog first. GetListParent takes a team Guid
 * instead of grid options, so it gets no paging or sorting input.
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
    public interface ITeamMemberService
    {
        [OperationContract]
        Task<TeamMember<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task<GridResult<TeamMember<Guid>>> GetList(AuditLog auditLog, GridOptions options);
        [OperationContract]
        Task<GridResult<TeamMember<Guid>>> GetListParent(AuditLog auditLog, Guid TeamID);
        [OperationContract]
        Task<TeamMember<Guid>> Add(AuditLog auditLog, TeamMember<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, TeamMember<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, TeamMember<Guid> entity);
    }
}
