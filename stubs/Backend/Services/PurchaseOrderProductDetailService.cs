// Stand-in for the maker's backend: the IPurchaseOrderProductDetailService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class PurchaseOrderProductDetailService : CrudService<PurchaseOrderProductDetail<Guid>>, IPurchaseOrderProductDetailService
    {
        public PurchaseOrderProductDetailService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The dispatches of the lines of a purchase order.
        /// </summary>
        public Task<GridResult<PurchaseOrderProductDetail<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null)
        {
            var rows = Store.All<PurchaseOrderProductDetail<Guid>>().Where(d => d.PurchaseOrderProduct?.PurchaseOrder?.PurchaseOrderID == Id);
            return Task.FromResult(Store.Grid(rows, options));
        }

        /// <summary>
        /// The same dispatches, a page at a time when the options give one.
        /// </summary>
        public Task<GridResult<PurchaseOrderProductDetail<Guid>>> GetListPaginadoById(AuditLog auditLog, Guid Id, GridOptions options = null)
        {
            return GetListByIdOptionTwo(auditLog, Id, options);
        }

        /// <summary>
        /// Saves the price of each dispatch the entity lists (ListPurchaseOrderProductDetail): the
        /// price of the offer it delivers, which must be above zero.
        /// </summary>
        public override Task Update(AuditLog auditLog, PurchaseOrderProductDetail<Guid> entity)
        {
            foreach (var item in entity.ListPurchaseOrderProductDetail ?? Enumerable.Empty<PurchaseOrderProductDetail<Guid>>())
            {
                var stored = Store.Get<PurchaseOrderProductDetail<Guid>>(item.PurchaseOrderProductDetailID) ?? throw Store.Fault("El despacho no existe");
                var price = item.BiddingOfferSupplier?.ProductSupplierProduct?.Price;
                var offer = stored.BiddingOfferSupplier?.ProductSupplierProduct;
                if (price == null || offer == null) continue;
                if (price <= 0) throw Store.Fault("El precio debe ser mayor que cero");
                offer.Price = price.Value;
                Store.Update<ProductSupplierProduct<Guid>>(offer);
            }
            return Task.CompletedTask;
        }
    }
}
