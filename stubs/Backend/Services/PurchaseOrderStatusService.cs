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
