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
