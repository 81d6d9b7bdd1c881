/*
 * A WCF contract for the podium criteria of a bidding, with a list read by Id, add and delete.
 * Each operation is sent with an AuditLog, and GridOptions may be left out, in which case it
 * defaults to null.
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
    public interface IBiddingPodiumCriteriaService
    {
        [OperationContract]
        Task<GridResult<BiddingPodiumCriteria<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null);
        [OperationContract]
        Task<BiddingPodiumCriteria<Guid>> Add(AuditLog auditLog, BiddingPodiumCriteria<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, BiddingPodiumCriteria<Guid> entity);
    }
}
