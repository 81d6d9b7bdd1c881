/*
 * Forwards contract-product get, update and two grid queries to IContractProductService through
 * the inherited Call helper. Each method returns Call's Task and changes none of its arguments.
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
    public class ContractProductService : ServiceAgent<IContractProductService>, IContractProductService
    {
        public ContractProductService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<ContractProduct<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task Update(AuditLog auditLog, ContractProduct<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task<GridResult<ContractProduct<Guid>>> GetListParent(AuditLog auditLog, Guid ContractID, GridOptions options = null) => Call(c => c.GetListParent(auditLog, ContractID, options));

        /// <summary>
        /// Both Value and options default to null, so a call with only the audit log and the two
        /// Guids sends two nulls to the contract.
        /// </summary>
        public Task<GridResult<ContractProduct<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid SupplierID, Guid ContractID, string Value = null, GridOptions options = null) => Call(c => c.GetListByOtherValues(auditLog, SupplierID, ContractID, Value, options));
    }
}
