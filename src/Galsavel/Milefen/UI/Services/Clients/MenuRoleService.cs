/*
 * Client for menu entries per role: two overloads of GetMenuRoleRbyRole and an audited Update,
 * forwarded to IMenuRoleService through the inherited Call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class MenuRoleService : ServiceAgent<IMenuRoleService>, IMenuRoleService
    {
        public MenuRoleService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<List<MenuRole<Guid>>> GetMenuRoleRbyRole(AuditLog auditLog, Guid RoleID) => Call(c => c.GetMenuRoleRbyRole(auditLog, RoleID));

        /// <summary>
        /// This overload adds OnlyVisible and optional grid options. Both overloads return a plain
        /// List rather than a GridResult.
        /// </summary>
        public Task<List<MenuRole<Guid>>> GetMenuRoleRbyRole(AuditLog auditLog, Guid RoleID, bool OnlyVisible, GridOptions options = null) => Call(c => c.GetMenuRoleRbyRole(auditLog, RoleID, OnlyVisible, options));

        /// <summary>
        /// Completes with no value.
        /// </summary>
        public Task Update(AuditLog auditLog, MenuRole<Guid> entity) => Call(c => c.Update(auditLog, entity));
    }
}
