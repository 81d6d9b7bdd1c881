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
