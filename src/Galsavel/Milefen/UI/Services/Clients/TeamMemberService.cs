/*
 * A client for team members. Each of the six methods wraps the matching ITeamMemberService
 * operation in a lambda, hands it to the inherited Call helper and returns that task unchanged.
 * The only state is what the ServiceAgent base keeps from the endpoint and ProxyConfig given to
 * the constructor.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Team;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class TeamMemberService : ServiceAgent<ITeamMemberService>, ITeamMemberService
    {
        public TeamMemberService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<TeamMember<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task<GridResult<TeamMember<Guid>>> GetList(AuditLog auditLog, GridOptions options) => Call(c => c.GetList(auditLog, options));

        /// <summary>
        /// Unlike GetList, this takes no GridOptions. It lists the members of a single team,
        /// selected by TeamID, and sends the AuditLog with the request.
        /// </summary>
        public Task<GridResult<TeamMember<Guid>>> GetListParent(AuditLog auditLog, Guid TeamID) => Call(c => c.GetListParent(auditLog, TeamID));

        public Task<TeamMember<Guid>> Add(AuditLog auditLog, TeamMember<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, TeamMember<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, TeamMember<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
