/*
 * A WCF contract that links categories to a bidding, with add, delete and a list read by Id. Each
 * operation sends the caller's AuditLog, and GridOptions defaults to null when it is left out.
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
    public interface IBiddingCategoryService
    {
        [OperationContract]
        Task<BiddingCategory<Guid>> Add(AuditLog auditLog, BiddingCategory<Guid> entity);
        [OperationContract]
        Task<GridResult<BiddingCategory<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null);
        [OperationContract]
        Task Delete(AuditLog auditLog, BiddingCategory<Guid> entity);
    }
}
