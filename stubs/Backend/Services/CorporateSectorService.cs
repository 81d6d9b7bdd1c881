using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CorporateSectorService : CrudService<CorporateSector<Guid>>, ICorporateSectorService
    {
        public CorporateSectorService(Store store) : base(store)
        {
        }
    }
}
