// Stand-in for the maker's backend: the IntegrationModeService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class IntegrationModeService : CrudService<IntegrationMode<Guid>>, IIntegrationModeService
    {
        public IntegrationModeService(Store store) : base(store)
        {
        }
    }
}
