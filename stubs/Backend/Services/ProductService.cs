using System;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class ProductService : CrudService<Product<Guid>>, IProductService
    {
        public ProductService(Store store) : base(store)
        {
        }
    }
}
