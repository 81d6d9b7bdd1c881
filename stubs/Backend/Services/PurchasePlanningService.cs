// Stand-in for the maker's backend: the IPurchasePlanningService WCF service, over the in-memory store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.PurchasePlanning;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    /// <summary>
    /// Purchase plans; each plan row holds its products (ListPurchasePlanningProduct).
    /// </summary>
    public class PurchasePlanningService : CrudService<PurchasePlanning<Guid>>, IPurchasePlanningService
    {
        public PurchasePlanningService(Store store) : base(store)
        {
        }

        /// <summary>
        /// Adds the plan with its products. Code and description are required; each product must
        /// be in the catalogue (by ID or SKU) and appear once.
        /// </summary>
        public override Task<PurchasePlanning<Guid>> Add(AuditLog auditLog, PurchasePlanning<Guid> entity)
        {
            if (string.IsNullOrWhiteSpace(entity.PurchasePlanningCode) || string.IsNullOrWhiteSpace(entity.PurchasePlanningDescription))
            {
                throw Store.Fault("El código y la descripción del planeamiento son obligatorios");
            }
            if (entity.PurchasePlanningEndDate < entity.PurchasePlanningInitDate)
            {
                throw Store.Fault("La fecha final no puede ser anterior a la fecha inicial");
            }
            var products = new List<PurchasePlanningProduct<Guid>>();
            foreach (var item in entity.ListPurchasePlanningProduct ?? new List<PurchasePlanningProduct<Guid>>())
            {
                var product = Store.All<Product<Guid>>().FirstOrDefault(p => (item.Product?.ProductID ?? Guid.Empty) != Guid.Empty
                    ? p.ProductID == item.Product.ProductID
                    : p.ProductSKU == item.Product?.ProductSKU);
                if (product == null) throw Store.Fault($"El producto {item.Product?.ProductSKU} no existe");
                if (products.Any(p => p.Product.ProductID == product.ProductID)) throw Store.Fault("El producto ya ha sido agregado");
                products.Add(new PurchasePlanningProduct<Guid>
                {
                    PurchasePlanningProductID = item.PurchasePlanningProductID == Guid.Empty ? Guid.NewGuid() : item.PurchasePlanningProductID,
                    Product = new Product<Guid> { ProductID = product.ProductID, ProductSKU = product.ProductSKU, ProductName = product.ProductName }
                });
            }
            entity.ListPurchasePlanningProduct = products;
            return base.Add(auditLog, entity);
        }
    }
}
