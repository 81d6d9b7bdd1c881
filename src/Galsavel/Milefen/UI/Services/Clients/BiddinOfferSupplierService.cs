/*
 * Client agent for supplier offers in a bidding. Every method is a one-line lambda that hands its
 * arguments, unchanged and in the same order, to the same-named operation of
 * IBiddinOfferSupplierService through the base class's Call, and returns that task without
 * awaiting it. The read calls return single offers or GridResult pages. The massive update and
 * rehabilitate calls take a BlobStorageFileHandler naming a file already in blob storage, while
 * the Generate calls take an email address instead.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class BiddinOfferSupplierService : ServiceAgent<IBiddinOfferSupplierService>, IBiddinOfferSupplierService
    {
        public BiddinOfferSupplierService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<BiddinOfferSupplier<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task Update(AuditLog auditLog, BiddinOfferSupplier<Guid> entity) => Call(c => c.Update(auditLog, entity));

        /// <summary>
        /// Value and options default to null and are forwarded as null whenever the caller omits
        /// them.
        /// </summary>
        public Task<GridResult<BiddinOfferSupplier<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingID, Guid ProductID, string Value = null, GridOptions options = null) => Call(c => c.GetListByOtherValues(auditLog, BiddingID, ProductID, Value, options));

        /// <summary>
        /// Unlike GetListByOtherValues, Value has no default here and no GridOptions are taken.
        /// </summary>
        public Task<GridResult<BiddinOfferSupplier<Guid>>> GetContractsExtraforCreate(AuditLog auditLog, Guid BiddingID, Guid ProductID, string Value) => Call(c => c.GetContractsExtraforCreate(auditLog, BiddingID, ProductID, Value));

        public Task<BiddinOfferSupplier<Guid>> Add(AuditLog auditLog, BiddinOfferSupplier<Guid> entity) => Call(c => c.Add(auditLog, entity));

        /// <summary>
        /// Takes only the bidding product key, while the next call needs the product, the bidding
        /// and the bidding product keys.
        /// </summary>
        public Task<GridResult<BiddinOfferSupplier<Guid>>> GetPodiumByBiddingProduct(AuditLog auditLog, Guid BiddingProductID) => Call(c => c.GetPodiumByBiddingProduct(auditLog, BiddingProductID));

        public Task<GridResult<BiddinOfferSupplier<Guid>>> GetOfferSupplierByProductIDAndBiddingID(AuditLog auditLog, Guid ProductID, Guid BiddingID, Guid BiddingProductID) => Call(c => c.GetOfferSupplierByProductIDAndBiddingID(auditLog, ProductID, BiddingID, BiddingProductID));

        public Task AwardAutomaticProcess(AuditLog auditLog, Guid BiddingID, Guid BiddingProductID) => Call(c => c.AwardAutomaticProcess(auditLog, BiddingID, BiddingProductID));

        /// <summary>
        /// The file goes by its handler, so it has to be in blob storage before this call. The
        /// handler's own auditLog is a separate member from the auditLog argument.
        /// </summary>
        public Task UpdateMassiveAwardProduct(AuditLog auditLog, BlobStorageFileHandler fileHandler, Guid BiddingID) => Call(c => c.UpdateMassiveAwardProduct(auditLog, fileHandler, BiddingID));

        public Task UpdateMassiveChangeQuantity(AuditLog auditLog, BlobStorageFileHandler fileHandler, Guid BiddingID) => Call(c => c.UpdateMassiveChangeQuantity(auditLog, fileHandler, BiddingID));

        public Task UpdateMassiveProductQuality(AuditLog auditLog, BlobStorageFileHandler fileHandler, Guid BiddingID) => Call(c => c.UpdateMassiveProductQuality(auditLog, fileHandler, BiddingID));

        /// <summary>
        /// IsSimulated is forwarded exactly as given. GenerateRehabilitateMassive takes the same
        /// flag.
        /// </summary>
        public Task RehabilitateMassiveAwardProduct(AuditLog auditLog, BlobStorageFileHandler fileHandler, Guid BiddingID, bool IsSimulated) => Call(c => c.RehabilitateMassiveAwardProduct(auditLog, fileHandler, BiddingID, IsSimulated));

        /// <summary>
        /// Takes an email address in place of a file handler. The same holds for the two Generate
        /// calls after it.
        /// </summary>
        public Task GenerateProductQualityMassive(AuditLog auditLog, Guid BiddingID, string email) => Call(c => c.GenerateProductQualityMassive(auditLog, BiddingID, email));

        public Task GenerateExcelAwardMassive(AuditLog auditLog, Guid BiddingID, string email) => Call(c => c.GenerateExcelAwardMassive(auditLog, BiddingID, email));

        public Task GenerateRehabilitateMassive(AuditLog auditLog, Guid BiddingID, string email, bool IsSimulated) => Call(c => c.GenerateRehabilitateMassive(auditLog, BiddingID, email, IsSimulated));
    }
}
