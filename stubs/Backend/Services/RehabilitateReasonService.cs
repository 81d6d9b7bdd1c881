// Stand-in for the maker's backend: the IRehabilitateReasonService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class RehabilitateReasonService : CrudService<RehabilitateReason<Guid>>, IRehabilitateReasonService
    {
        public RehabilitateReasonService(Store store) : base(store)
        {
        }
    }
}
