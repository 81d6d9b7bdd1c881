/*
 * Read-only WCF contract for roles; every operation takes an AuditLog.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IRoleService
    {
        [OperationContract]
        Task<GridResult<Role<Guid>>> GetList(AuditLog auditLog);
        [OperationContract]
        Task<Role<Guid>> Get(AuditLog auditLog, Guid Id);
        /// <summary>
        /// Both overloads share a C# name, so this one is exposed as GetListOptions to keep the WCF
        /// operation names unique.
        /// </summary>
        [OperationContract(Name = "GetListOptions")]
        Task<GridResult<Role<Guid>>> GetList(AuditLog auditLog, GridOptions options);
    }
}
