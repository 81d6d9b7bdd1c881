/*
 * WCF contract for purchase plannings keyed by Guid: read one, list a grid page, add and delete,
 * with no update. Each operation takes an AuditLog first, the two reads included, so reads carry
 * audit context just as the writes do.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchasePlanning;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IPurchasePlanningService
    {
        [OperationContract]
        Task<PurchasePlanning<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task<GridResult<PurchasePlanning<Guid>>> GetList(AuditLog auditLog, GridOptions options);
        [OperationContract]
        Task<PurchasePlanning<Guid>> Add(AuditLog auditLog, PurchasePlanning<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, PurchasePlanning<Guid> entity);
    }
}
