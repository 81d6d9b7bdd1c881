using System;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class ProductSupplierProductService : CrudService<ProductSupplierProduct<Guid>>, IProductSupplierProductService
    {
        public ProductSupplierProductService(Store store) : base(store)
        {
        }
    }
}
