// Stand-in for the maker's backend: the IFeatureConfigurationCompanyService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class FeatureConfigurationCompanyService : CrudService<FeatureConfigurationCompany<Guid>>, IFeatureConfigurationCompanyService
    {
        public FeatureConfigurationCompanyService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The company's settings under one key (e.g. "ConsecutivoAutomaticoContrato").
        /// </summary>
        public Task<GridResult<FeatureConfigurationCompany<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid FeatureID, Guid CompanyID, string Value, GridOptions options = null)
        {
            var rows = Store.All<FeatureConfigurationCompany<Guid>>().Where(f => f.Key == Value);
            return Task.FromResult(Store.Grid(rows, options));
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
