// Stand-in for the maker's backend: the IPurchaseMethodService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class PurchaseMethodService : CrudService<PurchaseMethod<Guid>>, IPurchaseMethodService
    {
        public PurchaseMethodService(Store store) : base(store)
        {
        }
    }
}
