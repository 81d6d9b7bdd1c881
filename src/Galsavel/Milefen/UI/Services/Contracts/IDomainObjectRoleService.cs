/*
 * WCF contract for domain-object role entries: two list queries returning GridResult pages and one
 * Update, all taking an AuditLog first.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IDomainObjectRoleService
    {
        /// <summary>
        /// Filters by a role given as a string plus Modulos and Vistas values, unlike the next
        /// query, which uses Guid ids.
        /// </summary>
        [OperationContract]
        Task<GridResult<DomainObjectRole<Guid>>> GetInformation(AuditLog auditLog, string Role, Modulos Modulo, Vistas Vista, GridOptions options = null);
        [OperationContract]
        Task<GridResult<DomainObjectRole<Guid>>> GetDomainObjectRoleRbyRole_View(AuditLog auditLog, Guid RoleID, Guid DomainEntityID, GridOptions options = null);
        [OperationContract]
        Task Update(AuditLog auditLog, DomainObjectRole<Guid> entity);
    }
}
