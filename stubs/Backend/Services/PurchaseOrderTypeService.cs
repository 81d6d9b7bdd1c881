// Stand-in for the maker's backend: the IPurchaseOrderTypeService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class PurchaseOrderTypeService : CrudService<PurchaseOrderType<Guid>>, IPurchaseOrderTypeService
    {
        public PurchaseOrderTypeService(Store store) : base(store)
        {
        }
    }
}
