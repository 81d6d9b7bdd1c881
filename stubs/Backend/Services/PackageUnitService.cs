using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class PackageUnitService : CrudService<PackageUnit<Guid>>, IPackageUnitService
    {
        public PackageUnitService(Store store) : base(store)
        {
        }
    }
}
