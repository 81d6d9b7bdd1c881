/*
 * A WCF contract for biddings: a list read filtered by status and category, two single reads, add,
 * update and an export request addressed to an email. Each operation carries the caller's
 * AuditLog.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IBiddingService
    {
        [OperationContract]
        Task<GridResult<Bidding<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingStatusID, Guid CategoryID, string Value, GridOptions options = null);
        /// <summary>
        /// Published under the wire name GetAudit; the C# name Get does not reach the service.
        /// </summary>
        [OperationContract(Name = "GetAudit")]
        Task<Bidding<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task<Bidding<Guid>> GetByIdOptionTwo(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task<Bidding<Guid>> Add(AuditLog auditLog, Bidding<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, Bidding<Guid> entity);
        [OperationContract]
        Task ExportBidding(AuditLog auditLog, Guid Id, string email);
    }
}
