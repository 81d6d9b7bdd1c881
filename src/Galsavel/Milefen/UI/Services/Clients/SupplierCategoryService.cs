/*
 * Client for supplier categories with a listing by identifier, Add and Delete, each forwarded to
 * the same-named ISupplierCategoryService operation through the inherited Call helper.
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
    public class SupplierCategoryService : ServiceAgent<ISupplierCategoryService>, ISupplierCategoryService
    {
        public SupplierCategoryService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<SupplierCategory<Guid>>> GetListPaginadoById(Guid Id, GridOptions options) => Call(c => c.GetListPaginadoById(Id, options));

        /// <summary>
        /// There is no Get or Update, and Add and Delete each send an AuditLog ahead of the entity.
        /// </summary>
        public Task<SupplierCategory<Guid>> Add(AuditLog auditLog, SupplierCategory<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Delete(AuditLog auditLog, SupplierCategory<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
