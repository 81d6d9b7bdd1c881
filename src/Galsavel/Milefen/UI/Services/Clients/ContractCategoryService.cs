/*
 * Lists Category records tied to a contract. GetListParent forwards the audit log, ContractID and
 * optional grid options to IContractCategoryService through the inherited Call helper and returns
 * Call's Task.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class ContractCategoryService : ServiceAgent<IContractCategoryService>, IContractCategoryService
    {
        public ContractCategoryService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<Category<Guid>>> GetListParent(AuditLog auditLog, Guid ContractID, GridOptions options = null) => Call(c => c.GetListParent(auditLog, ContractID, options));
    }
}
