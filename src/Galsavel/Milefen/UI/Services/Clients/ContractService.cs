using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class ContractService : ServiceAgent<IContractService>, IContractService
    {
        public ContractService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<Contract<Guid>>> GetListParent(AuditLog auditLog, Guid ContractStatusID, GridOptions options = null) => Call(c => c.GetListParent(auditLog, ContractStatusID, options));

        public Task<GridResult<Contract<Guid>>> GetContractsforPurchaseOrderCreate(AuditLog auditLog, GridOptions options = null) => Call(c => c.GetContractsforPurchaseOrderCreate(auditLog, options));
    }
}
