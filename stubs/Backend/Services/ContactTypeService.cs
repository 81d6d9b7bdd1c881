// Stand-in for the maker's backend: the IContactTypeService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class ContactTypeService : CrudService<ContactType<Guid>>, IContactTypeService
    {
        public ContactTypeService(Store store) : base(store)
        {
        }
    }
}
