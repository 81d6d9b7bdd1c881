/*
 * A WCF contract with one list read of award change reasons. It takes GridOptions and no AuditLog.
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
    public interface IAwardChangeReasonService
    {
        [OperationContract]
        Task<GridResult<AwardChangeReason<Guid>>> GetList(GridOptions options);
    }
}
