// Stand-in for the maker's backend: the ITeamService WCF service, over the in-memory store.
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Team;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class TeamService : CrudService<Team<Guid>>, ITeamService
    {
        public TeamService(Store store) : base(store)
        {
        }

        /// <summary>
        /// An unknown or empty id gives a blank team (TeamID empty), the form of a new team.
        /// </summary>
        public new Task<Team<Guid>> Get(AuditLog auditLog, Guid Id)
        {
            return Task.FromResult(Store.Get<Team<Guid>>(Id) ?? new Team<Guid>());
        }
    }
}
