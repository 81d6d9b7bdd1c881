/*
 * Lists Customer records tied to a contract. GetListParent passes the audit log, ContractID and
 * optional options unchanged to IContractCustomerService through the inherited Call helper.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class ContractCustomerService : ServiceAgent<IContractCustomerService>, IContractCustomerService
    {
        public ContractCustomerService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<Customer<Guid>>> GetListParent(AuditLog auditLog, Guid ContractID, GridOptions options = null) => Call(c => c.GetListParent(auditLog, ContractID, options));
    }
}
