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
