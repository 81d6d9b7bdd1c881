/*
 * Client for domain object role entries: two audited list queries and an audited Update, each
 * forwarded to IDomainObjectRoleService through the inherited Call.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class DomainObjectRoleService : ServiceAgent<IDomainObjectRoleService>, IDomainObjectRoleService
    {
        public DomainObjectRoleService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Filters by a role name string plus Modulos and Vistas enum values. The null options
        /// default holds only for calls made on this class, not through the interface.
        /// </summary>
        public Task<GridResult<DomainObjectRole<Guid>>> GetInformation(AuditLog auditLog, string Role, Modulos Modulo, Vistas Vista, GridOptions options = null) => Call(c => c.GetInformation(auditLog, Role, Modulo, Vista, options));

        /// <summary>
        /// Filters by role and domain entity Guids rather than by a role name.
        /// </summary>
        public Task<GridResult<DomainObjectRole<Guid>>> GetDomainObjectRoleRbyRole_View(AuditLog auditLog, Guid RoleID, Guid DomainEntityID, GridOptions options = null) => Call(c => c.GetDomainObjectRoleRbyRole_View(auditLog, RoleID, DomainEntityID, options));

        public Task Update(AuditLog auditLog, DomainObjectRole<Guid> entity) => Call(c => c.Update(auditLog, entity));
    }
}
