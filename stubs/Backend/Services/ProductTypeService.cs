using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class ProductTypeService : CrudService<ProductType<Guid>>, IProductTypeService
    {
        public ProductTypeService(Store store) : base(store)
        {
        }
    }
}
