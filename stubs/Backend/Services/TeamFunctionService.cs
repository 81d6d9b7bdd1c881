// Stand-in for the maker's backend: the ITeamFunctionService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class TeamFunctionService : CrudService<TeamFunction<Guid>>, ITeamFunctionService
    {
        public TeamFunctionService(Store store) : base(store)
        {
        }
    }
}
