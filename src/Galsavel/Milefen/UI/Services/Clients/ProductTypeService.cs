/*
 * Client for product types: every member forwards its arguments unchanged to the same-named
 * IProductTypeService operation via the inherited Call helper and returns that helper's task.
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
    public class ProductTypeService : ServiceAgent<IProductTypeService>, IProductTypeService
    {
        public ProductTypeService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Reads pass only an identifier or grid options, while Add, Update and Delete also hand
        /// over an AuditLog.
        /// </summary>
        public Task<ProductType<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<GridResult<ProductType<Guid>>> GetList(GridOptions options) => Call(c => c.GetList(options));

        public Task<ProductType<Guid>> Add(AuditLog auditLog, ProductType<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, ProductType<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, ProductType<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
