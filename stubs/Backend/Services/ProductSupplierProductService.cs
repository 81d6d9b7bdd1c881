// Stand-in for the maker's backend: the IProductSupplierProductService WCF service, over the in-memory store.
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class ProductSupplierProductService : CrudService<ProductSupplierProduct<Guid>>, IProductSupplierProductService
    {
        public ProductSupplierProductService(Store store) : base(store)
        {
        }

        /// <summary>
        /// Saves the supplier's product an offer names; one the offer only carries is stored now.
        /// </summary>
        public override Task Update(AuditLog auditLog, ProductSupplierProduct<Guid> entity)
        {
            if (Store.Get<ProductSupplierProduct<Guid>>(entity.ProductSupplierProductID) == null) Store.Add(entity);
            else Store.Update(entity);
            return Task.CompletedTask;
        }
    }
}
