// Stand-in for the maker's backend: the ICategoryService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CategoryService : CrudService<Category<Guid>>, ICategoryService
    {
        public CategoryService(Store store) : base(store)
        {
        }
    }
}
