/*
 * Client for geographical states: the usual read and audited write operations plus GetListParent,
 * all forwarded to IGeographicalStateService through the inherited Call with arguments unchanged.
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
    public class GeographicalStateService : ServiceAgent<IGeographicalStateService>, IGeographicalStateService
    {
        public GeographicalStateService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GeographicalState<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<GridResult<GeographicalState<Guid>>> GetList(GridOptions options) => Call(c => c.GetList(options));

        public Task<GeographicalState<Guid>> Add(AuditLog auditLog, GeographicalState<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, GeographicalState<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, GeographicalState<Guid> entity) => Call(c => c.Delete(auditLog, entity));

        /// <summary>
        /// Lists by a parent Id as well as grid options, and sends no AuditLog. The options default
        /// of null applies only when this class is called directly, because an interface call uses
        /// the interface's default.
        /// </summary>
        public Task<GridResult<GeographicalState<Guid>>> GetListParent(Guid Id, GridOptions options = null) => Call(c => c.GetListParent(Id, options));
    }
}
