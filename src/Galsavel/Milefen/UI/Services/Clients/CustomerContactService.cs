/*
 * Client for customer contacts, shaped like the address client. Each operation, Get included,
 * takes an AuditLog and goes to ICustomerContactService through the inherited Call unchanged.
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
    public class CustomerContactService : ServiceAgent<ICustomerContactService>, ICustomerContactService
    {
        public CustomerContactService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<CustomerContact<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        /// <summary>
        /// Pages through the contacts linked to Id. A null options argument is forwarded as null,
        /// and C# takes the default from the interface when a caller holds ICustomerContactService
        /// instead of this class.
        /// </summary>
        public Task<GridResult<CustomerContact<Guid>>> GetListPaginadoById(AuditLog auditLog, Guid Id, GridOptions options = null) => Call(c => c.GetListPaginadoById(auditLog, Id, options));

        public Task<CustomerContact<Guid>> Add(AuditLog auditLog, CustomerContact<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, CustomerContact<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, CustomerContact<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
