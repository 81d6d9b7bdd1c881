/*
 * Client for purchase planning products that forwards an AuditLog with each call to the same-named
 * IPurchasePlanningProductService operation through the inherited Call helper.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchasePlanning;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PurchasePlanningProductService : ServiceAgent<IPurchasePlanningProductService>, IPurchasePlanningProductService
    {
        public PurchasePlanningProductService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// The QueryDefinition is handed over unchanged and GridOptions defaults to null; no query
        /// is built or merged here.
        /// </summary>
        public Task<GridResult<PurchasePlanningProduct<Guid>>> GetListPagingQuery(AuditLog auditLog, QueryDefinition query, GridOptions options = null) => Call(c => c.GetListPagingQuery(auditLog, query, options));

        public Task<GridResult<PurchasePlanningProduct<Guid>>> GetList(AuditLog auditLog, GridOptions options) => Call(c => c.GetList(auditLog, options));

        /// <summary>
        /// Delete returns a bare Task and no entity.
        /// </summary>
        public Task Delete(AuditLog auditLog, PurchasePlanningProduct<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
