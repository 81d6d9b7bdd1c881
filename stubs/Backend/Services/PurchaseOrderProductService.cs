using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class PurchaseOrderProductService : CrudService<PurchaseOrderProduct<Guid>>, IPurchaseOrderProductService
    {
        public PurchaseOrderProductService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The product lines of a purchase order.
        /// </summary>
        public Task<GridResult<PurchaseOrderProduct<Guid>>> GetListParent(AuditLog auditLog, Guid PurchaseOrderID, GridOptions options = null)
        {
            var rows = Store.All<PurchaseOrderProduct<Guid>>().Where(p => p.PurchaseOrder?.PurchaseOrderID == PurchaseOrderID);
            return Task.FromResult(Store.Grid(rows, options));
        }
    }
}
