/*
 * Client for customer addresses. Every operation, reads included, takes an AuditLog and is
 * forwarded unchanged to ICustomerAddressService through the inherited Call.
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
    public class CustomerAddressService : ServiceAgent<ICustomerAddressService>, ICustomerAddressService
    {
        public CustomerAddressService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<CustomerAddress<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        /// <summary>
        /// Lists the addresses tied to Id one page at a time. The null default for options applies
        /// only when the caller holds this class, because calls through the interface use the
        /// interface's own default.
        /// </summary>
        public Task<GridResult<CustomerAddress<Guid>>> GetListPaginadoById(AuditLog auditLog, Guid Id, GridOptions options = null) => Call(c => c.GetListPaginadoById(auditLog, Id, options));

        public Task<CustomerAddress<Guid>> Add(AuditLog auditLog, CustomerAddress<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, CustomerAddress<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, CustomerAddress<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
