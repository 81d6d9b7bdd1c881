// Stand-in for the maker's backend: the IAwardChangeReasonService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class AwardChangeReasonService : CrudService<AwardChangeReason<Guid>>, IAwardChangeReasonService
    {
        public AwardChangeReasonService(Store store) : base(store)
        {
        }
    }
}
