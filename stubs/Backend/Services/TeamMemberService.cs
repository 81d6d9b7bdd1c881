// Stand-in for the maker's backend: the ITeamMemberService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Team;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class TeamMemberService : CrudService<TeamMember<Guid>>, ITeamMemberService
    {
        public TeamMemberService(Store store) : base(store)
        {
        }

        /// <summary>
        /// An unknown or empty id gives a blank member (TeamMemberID empty), the form of a new one.
        /// </summary>
        public new Task<TeamMember<Guid>> Get(AuditLog auditLog, Guid Id)
        {
            return Task.FromResult(Store.Get<TeamMember<Guid>>(Id) ?? new TeamMember<Guid>());
        }

        /// <summary>
        /// The members of one team.
        /// </summary>
        public Task<GridResult<TeamMember<Guid>>> GetListParent(AuditLog auditLog, Guid TeamID)
        {
            var rows = Store.All<TeamMember<Guid>>().Where(m => m.Team?.TeamID == TeamID);
            return Task.FromResult(Store.Grid(rows, null));
        }

        /// <summary>
        /// A name is unique within its team only: one person may be in several teams.
        /// </summary>
        public override Task<TeamMember<Guid>> Add(AuditLog auditLog, TeamMember<Guid> entity)
        {
            CheckTeam(entity);
            return Task.FromResult(Store.Add(entity));
        }

        public override Task Update(AuditLog auditLog, TeamMember<Guid> entity)
        {
            CheckTeam(entity);
            Store.Update(entity);
            return Task.CompletedTask;
        }

        private void CheckTeam(TeamMember<Guid> entity)
        {
            if (Store.All<TeamMember<Guid>>().Any(m => m.TeamMemberID != entity.TeamMemberID && m.Team?.TeamID == entity.Team?.TeamID
                && string.Equals(m.TeamMemberName, entity.TeamMemberName, StringComparison.OrdinalIgnoreCase)))
            {
                throw Store.Fault($"Ya existe un miembro con el nombre {entity.TeamMemberName} en el equipo");
            }
        }
    }
}
