/*
 * A WCF contract for supplier offers within a bidding: single and list reads, add and update,
 * podium and award queries, and bulk operations. Every operation carries an AuditLog. The massive
 * update and rehabilitate operations take a BlobStorageFileHandler plus the BiddingID. The
 * Generate operations take the BiddingID and an email address instead of a file.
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
    public interface IBiddinOfferSupplierService
    {
        /// <summary>
        /// Name sets the WCF operation name to GetAudit, so the service must expose an operation by
        /// that name rather than Get.
        /// </summary>
        [OperationContract(Name = "GetAudit")]
        Task<BiddinOfferSupplier<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task Update(AuditLog auditLog, BiddinOfferSupplier<Guid> entity);
        /// <summary>
        /// Value and options default to null in C#, so a caller that leaves them out sends nulls to
        /// the service.
        /// </summary>
        [OperationContract]
        Task<GridResult<BiddinOfferSupplier<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingID, Guid ProductID, string Value = null, GridOptions options = null);
        [OperationContract]
        Task<GridResult<BiddinOfferSupplier<Guid>>> GetContractsExtraforCreate(AuditLog auditLog, Guid BiddingID, Guid ProductID, string Value);
        [OperationContract]
        Task<BiddinOfferSupplier<Guid>> Add(AuditLog auditLog, BiddinOfferSupplier<Guid> entity);
        [OperationContract]
        Task<GridResult<BiddinOfferSupplier<Guid>>> GetPodiumByBiddingProduct(AuditLog auditLog, Guid BiddingProductID);
        [OperationContract]
        Task<GridResult<BiddinOfferSupplier<Guid>>> GetOfferSupplierByProductIDAndBiddingID(AuditLog auditLog, Guid ProductID, Guid BiddingID, Guid BiddingProductID);
        [OperationContract]
        Task AwardAutomaticProcess(AuditLog auditLog, Guid BiddingID, Guid BiddingProductID);
        [OperationContract]
        Task UpdateMassiveAwardProduct(AuditLog auditLog, BlobStorageFileHandler fileHandler, Guid BiddingID);
        [OperationContract]
        Task UpdateMassiveChangeQuantity(AuditLog auditLog, BlobStorageFileHandler fileHandler, Guid BiddingID);
        [OperationContract]
        Task UpdateMassiveProductQuality(AuditLog auditLog, BlobStorageFileHandler fileHandler, Guid BiddingID);
        /// <summary>
        /// Takes the same file and bidding inputs as the other massive updates, plus an IsSimulated
        /// flag that GenerateRehabilitateMassive also takes.
        /// </summary>
        [OperationContract]
        Task RehabilitateMassiveAwardProduct(AuditLog auditLog, BlobStorageFileHandler fileHandler, Guid BiddingID, bool IsSimulated);
        [OperationContract]
        Task GenerateProductQualityMassive(AuditLog auditLog, Guid BiddingID, string email);
        [OperationContract]
        Task GenerateExcelAwardMassive(AuditLog auditLog, Guid BiddingID, string email);
        [OperationContract]
        Task GenerateRehabilitateMassive(AuditLog auditLog, Guid BiddingID, string email, bool IsSimulated);
    }
}
