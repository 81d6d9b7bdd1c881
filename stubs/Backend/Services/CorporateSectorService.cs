// Stand-in for the maker's backend: the ICorporateSectorService WCF service, over the in-memory store.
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
