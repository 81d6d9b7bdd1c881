using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IFeatureConfigurationCompanyService
    {
        [OperationContract]
        Task<GridResult<FeatureConfigurationCompany<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid FeatureID, Guid CompanyID, string Value, GridOptions options = null);
    }
}
