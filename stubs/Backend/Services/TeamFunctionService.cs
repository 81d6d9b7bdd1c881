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
