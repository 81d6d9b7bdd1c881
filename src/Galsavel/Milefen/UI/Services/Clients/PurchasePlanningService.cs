/*
 * Client for purchase plannings offering Get, a paged GetList, Add and Delete, each passing an
 * AuditLog and its other arguments unchanged to IPurchasePlanningService through the inherited
 * Call helper.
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
    public class PurchasePlanningService : ServiceAgent<IPurchasePlanningService>, IPurchasePlanningService
    {
        public PurchasePlanningService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<PurchasePlanning<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task<GridResult<PurchasePlanning<Guid>>> GetList(AuditLog auditLog, GridOptions options) => Call(c => c.GetList(auditLog, options));

        /// <summary>
        /// There is no Update; Add returns the entity produced by the contract operation, while
        /// Delete returns a bare Task.
        /// </summary>
        public Task<PurchasePlanning<Guid>> Add(AuditLog auditLog, PurchasePlanning<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Delete(AuditLog auditLog, PurchasePlanning<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
