// Stand-in for the maker's backend: the IAddressPurposeService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class AddressPurposeService : CrudService<AdressPurpose<Guid>>, IAddressPurposeService
    {
        public AddressPurposeService(Store store) : base(store)
        {
        }
    }
}
