using System;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class FeatureConfigurationCompanyService : CrudService<FeatureConfigurationCompany<Guid>>, IFeatureConfigurationCompanyService
    {
        public FeatureConfigurationCompanyService(Store store) : base(store)
        {
        }
    }
}
