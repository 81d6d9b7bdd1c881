using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class FeatureConfigurationCompanyService : ServiceAgent<IFeatureConfigurationCompanyService>, IFeatureConfigurationCompanyService
    {
        public FeatureConfigurationCompanyService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<FeatureConfigurationCompany<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid FeatureID, Guid CompanyID, string Value, GridOptions options = null) => Call(c => c.GetListByOtherValues(auditLog, FeatureID, CompanyID, Value, options));
    }
}
