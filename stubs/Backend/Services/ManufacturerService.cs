// Stand-in for the maker's backend: the IManufacturerService WCF service, over the in-memory store.
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class ManufacturerService : CrudService<Manufacturer<Guid>>, IManufacturerService
    {
        public ManufacturerService(Store store) : base(store)
        {
        }

        public IEnumerable<Manufacturer<Guid>> ManufacturerList => Store.All<Manufacturer<Guid>>();
    }
}
