/*
 * Client for purchase order product detail lines, with two listings keyed by an identifier and an
 * Update. Each is forwarded with an AuditLog to the same-named IPurchaseOrderProductDetailService
 * operation through the inherited Call helper.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PurchaseOrderProductDetailService : ServiceAgent<IPurchaseOrderProductDetailService>, IPurchaseOrderProductDetailService
    {
        public PurchaseOrderProductDetailService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Both listings default GridOptions to null and forward that null unchanged; they differ
        /// only in which contract operation receives the call.
        /// </summary>
        public Task<GridResult<PurchaseOrderProductDetail<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null) => Call(c => c.GetListByIdOptionTwo(auditLog, Id, options));

        public Task<GridResult<PurchaseOrderProductDetail<Guid>>> GetListPaginadoById(AuditLog auditLog, Guid Id, GridOptions options = null) => Call(c => c.GetListPaginadoById(auditLog, Id, options));

        public Task Update(AuditLog auditLog, PurchaseOrderProductDetail<Guid> entity) => Call(c => c.Update(auditLog, entity));
    }
}
