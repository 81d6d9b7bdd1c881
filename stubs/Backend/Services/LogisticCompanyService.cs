// Stand-in for the maker's backend: the ILogisticCompanyService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class LogisticCompanyService : CrudService<LogisticCompany<Guid>>, ILogisticCompanyService
    {
        public LogisticCompanyService(Store store) : base(store)
        {
        }
    }
}
