/*
 * Client for joined contracts: audited Add and Delete plus two parent-scoped list queries, each
 * forwarded to IJoinContractService through the inherited Call. No Get or Update is declared.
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
    public class JoinContractService : ServiceAgent<IJoinContractService>, IJoinContractService
    {
        public JoinContractService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<JoinContract<Guid>> Add(AuditLog auditLog, JoinContract<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Delete(AuditLog auditLog, JoinContract<Guid> entity) => Call(c => c.Delete(auditLog, entity));

        public Task<GridResult<JoinContract<Guid>>> GetListParent(AuditLog auditLog, Guid ContractID, GridOptions options = null) => Call(c => c.GetListParent(auditLog, ContractID, options));

        /// <summary>
        /// Scopes by both BiddingID and ContractID, with an optional Value filter. The null
        /// defaults on Value and options apply only to calls on this class, not to calls through
        /// the interface.
        /// </summary>
        public Task<GridResult<JoinContract<Guid>>> GetListParent2(AuditLog auditLog, Guid BiddingID, Guid ContractID, string Value = null, GridOptions options = null) => Call(c => c.GetListParent2(auditLog, BiddingID, ContractID, Value, options));
    }
}
