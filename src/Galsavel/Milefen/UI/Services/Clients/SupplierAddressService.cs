/*
 * Client for supplier addresses: each member forwards its arguments unchanged to the same-named
 * ISupplierAddressService operation through the inherited Call helper and returns that task.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class SupplierAddressService : ServiceAgent<ISupplierAddressService>, ISupplierAddressService
    {
        public SupplierAddressService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Id is forwarded together with the grid options. Unlike some other listing methods,
        /// options has no null default here, and reads carry no AuditLog.
        /// </summary>
        public Task<GridResult<SupplierAddress<Guid>>> GetListPaginadoById(Guid Id, GridOptions options) => Call(c => c.GetListPaginadoById(Id, options));

        public Task<SupplierAddress<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<SupplierAddress<Guid>> Add(AuditLog auditLog, SupplierAddress<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, SupplierAddress<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, SupplierAddress<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
