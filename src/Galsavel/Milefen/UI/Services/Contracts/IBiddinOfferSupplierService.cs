using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IBiddinOfferSupplierService
    {
        [OperationContract(Name = "GetAudit")]
        Task<BiddinOfferSupplier<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task Update(AuditLog auditLog, BiddinOfferSupplier<Guid> entity);
        [OperationContract]
        Task<GridResult<BiddinOfferSupplier<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingID, Guid ProductID, string Value = null, GridOptions options = null);
        [OperationContract]
        Task<GridResult<BiddinOfferSupplier<Guid>>> GetContractsExtraforCreate(AuditLog auditLog, Guid BiddingID, Guid ProductID, string Value);
    }
}
