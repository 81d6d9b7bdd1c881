// Stand-in for the maker's backend: the IDomainEntityService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class DomainEntityService : CrudService<DomainEntity<Guid>>, IDomainEntityService
    {
        public DomainEntityService(Store store) : base(store)
        {
        }
    }
}
