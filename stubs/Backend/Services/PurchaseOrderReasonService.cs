// Stand-in for the maker's backend: the IPurchaseOrderReasonService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class PurchaseOrderReasonService : CrudService<PurchaseOrderReason<Guid>>, IPurchaseOrderReasonService
    {
        public PurchaseOrderReasonService(Store store) : base(store)
        {
        }
    }
}
