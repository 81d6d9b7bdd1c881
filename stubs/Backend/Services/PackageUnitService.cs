// Stand-in for the maker's backend: the IPackageUnitService WCF service, over the in-memory store.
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
