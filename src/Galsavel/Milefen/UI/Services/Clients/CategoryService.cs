/*
 * Forwards category lookup, listing, add, update and delete to ICategoryService through the
 * inherited Call helper. Reads take no AuditLog, while every write takes one as its first
 * argument. No method changes its inputs or results.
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
    public class CategoryService : ServiceAgent<ICategoryService>, ICategoryService
    {
        public CategoryService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<Category<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<GridResult<Category<Guid>>> GetList(GridOptions options) => Call(c => c.GetList(options));

        public Task<Category<Guid>> Add(AuditLog auditLog, Category<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, Category<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, Category<Guid> entity) => Call(c => c.Delete(auditLog, entity));

        /// <summary>
        /// The parameterless GetList calls the contract's parameterless overload and is kept
        /// separate from GetList(options).
        /// </summary>
        public Task<GridResult<Category<Guid>>> GetList() => Call(c => c.GetList());
    }
}
