/*
 * A client for ITeamService. Each call, audit log included, goes through the inherited Call
 * helper, and callers await the returned task to get the backend's result.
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
    public class TeamService : ServiceAgent<ITeamService>, ITeamService
    {
        public TeamService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<Team<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task<GridResult<Team<Guid>>> GetList(AuditLog auditLog, GridOptions options) => Call(c => c.GetList(auditLog, options));

        /// <summary>
        /// Add returns the entity that the backend sends back. Update and Delete return only a task
        /// that completes.
        /// </summary>
        public Task<Team<Guid>> Add(AuditLog auditLog, Team<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, Team<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, Team<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
