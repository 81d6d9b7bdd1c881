// Stand-in for the maker's backend: the ICertificationService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CertificationService : CrudService<Certification<Guid>>, ICertificationService
    {
        public CertificationService(Store store) : base(store)
        {
        }
    }
}
