/*
 * Read-only role client that forwards an AuditLog, and optionally grid options, to IRoleService
 * through the inherited Call helper.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class RoleService : ServiceAgent<IRoleService>, IRoleService
    {
        public RoleService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// This overload sends no grid options, so it calls a different contract operation from
        /// GetList(auditLog, options).
        /// </summary>
        public Task<GridResult<Role<Guid>>> GetList(AuditLog auditLog) => Call(c => c.GetList(auditLog));

        public Task<Role<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task<GridResult<Role<Guid>>> GetList(AuditLog auditLog, GridOptions options) => Call(c => c.GetList(auditLog, options));
    }
}
