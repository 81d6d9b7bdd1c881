// Stand-in for the maker's backend: the IAuditEntityCompanyService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class AuditEntityCompanyService : CrudService<AuditEntityCompany<Guid>>, IAuditEntityCompanyService
    {
        public AuditEntityCompanyService(Store store) : base(store)
        {
        }
    }
}
