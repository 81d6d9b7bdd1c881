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
