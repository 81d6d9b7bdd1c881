/*
 * A WCF contract for Concurrence records: a list by Code, a single read by DocumentID, add and
 * delete, each carrying an AuditLog.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Concurrence;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IConcurrenceService
    {
        /// <summary>
        /// Returns a GridResult for a Code, whereas GetByDocument returns a single entity.
        /// </summary>
        [OperationContract]
        Task<GridResult<Concurrence<Guid>>> GetByCode(AuditLog auditLog, string Code, GridOptions options = null);
        [OperationContract]
        Task Delete(AuditLog auditLog, Concurrence<Guid> entity);
        [OperationContract]
        Task<Concurrence<Guid>> GetByDocument(AuditLog auditLog, Guid DocumentID);
        [OperationContract]
        Task<Concurrence<Guid>> Add(AuditLog auditLog, Concurrence<Guid> entity);
    }
}
