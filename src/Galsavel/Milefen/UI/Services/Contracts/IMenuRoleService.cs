/*
 * WCF contract for menu-role links: two role-based reads that return plain lists rather than
 * GridResult, and an audited Update.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IMenuRoleService
    {
        [OperationContract]
        Task<List<MenuRole<Guid>>> GetMenuRoleRbyRole(AuditLog auditLog, Guid RoleID);
        /// <summary>
        /// Overload published as GetMenuRoleRbyRoleVisible. It adds an OnlyVisible flag and
        /// optional options, which C# callers may omit as null.
        /// </summary>
        [OperationContract(Name = "GetMenuRoleRbyRoleVisible")]
        Task<List<MenuRole<Guid>>> GetMenuRoleRbyRole(AuditLog auditLog, Guid RoleID, bool OnlyVisible, GridOptions options = null);
        [OperationContract]
        Task Update(AuditLog auditLog, MenuRole<Guid> entity);
    }
}
