// Stand-in for the maker's backend: the IBiddingStatusService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class BiddingStatusService : CrudService<BiddingStatus<Guid>>, IBiddingStatusService
    {
        public BiddingStatusService(Store store) : base(store)
        {
        }
    }
}
