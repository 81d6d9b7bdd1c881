/*
 * Forwards contract-block add, update and filtered listing to IContractBlockService through the
 * inherited Call helper. Each method returns the Task that Call produces and does no checking
 * here.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class ContractBlockService : ServiceAgent<IContractBlockService>, IContractBlockService
    {
        public ContractBlockService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<ContractBlock<Guid>> Add(AuditLog auditLog, ContractBlock<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, ContractBlock<Guid> entity) => Call(c => c.Update(auditLog, entity));

        /// <summary>
        /// ContractID, ProductID and Value are forwarded in that order, and options defaults to
        /// null.
        /// </summary>
        public Task<GridResult<ContractBlock<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid ContractID, Guid ProductID, string Value, GridOptions options = null) => Call(c => c.GetListByOtherValues(auditLog, ContractID, ProductID, Value, options));
    }
}
