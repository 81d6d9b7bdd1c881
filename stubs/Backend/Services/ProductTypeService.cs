// Stand-in for the maker's backend: the IProductTypeService WCF service, over the in-memory store.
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
