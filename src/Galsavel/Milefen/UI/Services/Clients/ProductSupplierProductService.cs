/*
 * Narrow client for supplier-linked product records offering only Update and a paged GetList, each
 * wrapping the matching IProductSupplierProductService call in a lambda for the inherited Call
 * helper.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class ProductSupplierProductService : ServiceAgent<IProductSupplierProductService>, IProductSupplierProductService
    {
        public ProductSupplierProductService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task Update(AuditLog auditLog, ProductSupplierProduct<Guid> entity) => Call(c => c.Update(auditLog, entity));

        /// <summary>
        /// Even this read takes an AuditLog, which is passed on together with the grid options.
        /// </summary>
        public Task<GridResult<ProductSupplierProduct<Guid>>> GetList(AuditLog auditLog, GridOptions options) => Call(c => c.GetList(auditLog, options));
    }
}
