using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class ContractProductService : ServiceAgent<IContractProductService>, IContractProductService
    {
        public ContractProductService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<ContractProduct<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid SupplierID, Guid ContractID, string Value = null, GridOptions options = null) => Call(c => c.GetListByOtherValues(auditLog, SupplierID, ContractID, Value, options));
    }
}
