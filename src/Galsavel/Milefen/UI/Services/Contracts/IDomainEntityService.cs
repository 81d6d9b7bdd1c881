/*
 * Read-only WCF contract for domain entities: one lookup by Id and one options-driven list, each
 * taking an AuditLog. It has no write operations.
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
    public interface IDomainEntityService
    {
        [OperationContract]
        Task<DomainEntity<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task<GridResult<DomainEntity<Guid>>> GetList(AuditLog auditLog, GridOptions options);
    }
}
