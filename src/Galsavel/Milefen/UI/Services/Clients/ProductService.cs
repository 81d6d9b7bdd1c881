/*
 * Product client in which every operation, reads included, carries an AuditLog first and forwards
 * it with the remaining arguments to the same-named IProductService operation through the
 * inherited Call helper. Besides lookups and writes, it exposes filtered listings and several
 * email-keyed operations that return a bare Task, so their only observable result is completion or
 * failure.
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
    public class ProductService : ServiceAgent<IProductService>, IProductService
    {
        public ProductService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<Product<Guid>>> GetList(AuditLog auditLog, GridOptions options) => Call(c => c.GetList(auditLog, options));

        public Task<Product<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task Update(AuditLog auditLog, Product<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task<Product<Guid>> Add(AuditLog auditLog, Product<Guid> entity) => Call(c => c.Add(auditLog, entity));

        /// <summary>
        /// GridOptions defaults to null here and in GetListByOtherValues, and that null is passed
        /// on as is rather than replaced with empty options.
        /// </summary>
        public Task<GridResult<Product<Guid>>> GetListParentOption(AuditLog auditLog, Guid BiddingID, string Value, GridOptions options = null) => Call(c => c.GetListParentOption(auditLog, BiddingID, Value, options));

        public Task<GridResult<Product<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid UserID, Guid Id, string Value, GridOptions options = null) => Call(c => c.GetListByOtherValues(auditLog, UserID, Id, Value, options));

        /// <summary>
        /// IsUpdate is forwarded unchanged, and this class attaches no meaning to it.
        /// </summary>
        public Task CreateTemplate(AuditLog auditLog, string email, bool IsUpdate) => Call(c => c.CreateTemplate(auditLog, email, IsUpdate));

        public Task GenerateReport(AuditLog auditLog, string email) => Call(c => c.GenerateReport(auditLog, email));

        public Task InsertOrUpdateProducts(AuditLog auditLog, string email, Guid FileID, bool IsUpdate) => Call(c => c.InsertOrUpdateProducts(auditLog, email, FileID, IsUpdate));
    }
}
