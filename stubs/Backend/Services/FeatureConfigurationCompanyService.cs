using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class FeatureConfigurationCompanyService : CrudService<FeatureConfigurationCompany<Guid>>, IFeatureConfigurationCompanyService
    {
        public FeatureConfigurationCompanyService(Store store) : base(store)
        {
        }

        /// <summary>
        /// Changes the setting's value; its key, name and description stay.
        /// </summary>
        public override Task Update(AuditLog auditLog, FeatureConfigurationCompany<Guid> entity)
        {
            var stored = Store.Get<FeatureConfigurationCompany<Guid>>(entity.FeatureConfigurationCompanyID)
                ?? throw Store.Fault("FeatureConfigurationCompany no existe");
            stored.FeatureConfigurationCompanyValue = entity.FeatureConfigurationCompanyValue;
            Store.Update(stored);
            return Task.CompletedTask;
        }
    }
}
