using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class AwardedOptionService : CrudService<AwardedOption<Guid>>, IAwardedOptionService
    {
        public AwardedOptionService(Store store) : base(store)
        {
        }
    }
}
