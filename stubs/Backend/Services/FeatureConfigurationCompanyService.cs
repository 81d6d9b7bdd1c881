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
    }
}
