// Stand-in for the maker's backend: the IPurchaseOrderStatusService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class PurchaseOrderStatusService : CrudService<PurchaseOrderStatus<Guid>>, IPurchaseOrderStatusService
    {
        public PurchaseOrderStatusService(Store store) : base(store)
        {
        }
    }
}
