/*
 * Forwards contract requests to IContractService through the inherited Call helper. These cover
 * listing by status, by bidding or by other values, a single get, update, two batch-creation
 * operations and a query of contracts for purchase-order creation. Each method wraps the
 * same-named contract call in a lambda and returns Call's Task without changing any argument.
 */
using System;
using System.Collections.Generic;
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

        public Task<Contract<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task Update(AuditLog auditLog, Contract<Guid> entity) => Call(c => c.Update(auditLog, entity));

        /// <summary>
        /// Add sends a list of contracts plus an email, while Create sends the same list type with
        /// no email. Both return a list from the contract, and neither checks for an empty list
        /// here.
        /// </summary>
        public Task<List<Contract<Guid>>> Add(AuditLog auditLog, List<Contract<Guid>> entity, string email) => Call(c => c.Add(auditLog, entity, email));

        public Task<List<Contract<Guid>>> Create(AuditLog auditLog, List<Contract<Guid>> entity) => Call(c => c.Create(auditLog, entity));

        public Task<GridResult<Contract<Guid>>> GetListParentOption(AuditLog auditLog, Guid BiddingID, GridOptions options = null) => Call(c => c.GetListParentOption(auditLog, BiddingID, options));

        /// <summary>
        /// Takes only the audit log and optional options; which contracts are returned is decided
        /// by the contract implementation.
        /// </summary>
        public Task<GridResult<Contract<Guid>>> GetContractsforPurchaseOrderCreate(AuditLog auditLog, GridOptions options = null) => Call(c => c.GetContractsforPurchaseOrderCreate(auditLog, options));

        public Task<GridResult<Contract<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingID, Guid Id, string Value, GridOptions options = null) => Call(c => c.GetListByOtherValues(auditLog, BiddingID, Id, Value, options));
    }
}
