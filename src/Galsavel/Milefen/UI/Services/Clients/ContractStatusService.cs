/*
 * Client for contract statuses: it binds IContractStatusService to ServiceAgent and declares one
 * operation, forwarded through the inherited Call.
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
    public class ContractStatusService : ServiceAgent<IContractStatusService>, IContractStatusService
    {
        public ContractStatusService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Sends no grid options or AuditLog, and yields whatever GridResult the remote GetList
        /// returns.
        /// </summary>
        public Task<GridResult<ContractStatus<Guid>>> GetList() => Call(c => c.GetList());
    }
}
