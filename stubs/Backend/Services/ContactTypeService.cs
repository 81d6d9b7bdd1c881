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
