/*
 * Client for customer records. Audited Get, GetList and writes go to ICustomerService through the
 * inherited Call, and a second GetList takes no arguments.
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
    public class CustomerService : ServiceAgent<ICustomerService>, ICustomerService
    {
        public CustomerService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<Customer<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        /// <summary>
        /// This overload sends both the AuditLog and the grid options; the parameterless GetList at
        /// the end sends neither.
        /// </summary>
        public Task<GridResult<Customer<Guid>>> GetList(AuditLog auditLog, GridOptions options) => Call(c => c.GetList(auditLog, options));

        public Task<Customer<Guid>> Add(AuditLog auditLog, Customer<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, Customer<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, Customer<Guid> entity) => Call(c => c.Delete(auditLog, entity));

        /// <summary>
        /// This calls a remote operation separate from the audited overload; which overload runs is
        /// fixed at compile time by the argument count.
        /// </summary>
        public Task<GridResult<Customer<Guid>>> GetList() => Call(c => c.GetList());
    }
}
