using System;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class SupplierService : CrudService<Supplier<Guid>>, ISupplierService
    {
        public SupplierService(Store store) : base(store)
        {
        }
    }
}
