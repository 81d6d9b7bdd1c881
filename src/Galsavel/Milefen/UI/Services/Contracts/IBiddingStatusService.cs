/*
 * A WCF contract that lists bidding statuses through two C# overloads of GetList.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IBiddingStatusService
    {
        /// <summary>
        /// WCF needs a distinct name for each operation, so the overloads are published as
        /// GetListAudit and GetListAuditOptions.
        /// </summary>
        [OperationContract(Name = "GetListAudit")]
        Task<GridResult<BiddingStatus<Guid>>> GetList(AuditLog auditLog);
        [OperationContract(Name = "GetListAuditOptions")]
        Task<GridResult<BiddingStatus<Guid>>> GetList(AuditLog auditLog, GridOptions options);
    }
}
