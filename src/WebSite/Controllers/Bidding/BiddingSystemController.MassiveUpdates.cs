/*
 * Bulk-operation actions for a bidding: closing it with a finished status, listing parent product
 * options, applying uploaded spreadsheets, and starting generation jobs. Each action stamps the
 * shared auditLog with entity, action, fact and the user's email before calling a service, since
 * that same instance is passed on. Upload actions store the file in blob storage, wrap the
 * returned token and the user's identity in a BlobStorageFileHandler, and hand it to the
 * offer-supplier service. Actions without an id argument read the current bidding from the
 * "BiddingID" session key.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Product;
using System.Data;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        public async Task<IActionResult> UpdateStatus()
        {
            // Guid.Parse throws when the "BiddingID" session key is missing or malformed, so a
            // bidding must already be selected in the session.
            Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid> dataItem = await _serviceBidding.Get(auditLog, Guid.Parse(HttpContext.Session.GetString("BiddingID")));
            var result = await _BiddingStatusService.GetList(auditLog);
            // Takes the first status flagged as finished; if no status has the flag,
            // FirstOrDefault yields null and the bidding is saved with no status.
            dataItem.BiddingStatus = result.Data.Where(x => x.BiddingStatusFinished == true).FirstOrDefault();

            // The audit values are set only after the lookups, so the record written by Update is
            // tagged as an update of the bidding.
            auditLog.SetValues(auditLog, Entity.Bidding, Galsavel.Milefen.Core.Audit.Action.Update, Fact.NoApplice, this.User.GetADUserEmail());
            await _serviceBidding.Update(auditLog, dataItem);
            return Json("ok");
        }

        public async Task<GridResult<Product<Guid>>> GetListMasterOption()
        {
            // The parent options are scoped by both the session's bidding and the signed-in user's
            // email.
            return await _ProductService.GetListParentOption(auditLog, Guid.Parse(this.HttpContext.Session.GetString("BiddingID").ToString()), this.User.GetADUserEmail());
        }

        public async Task UpdateMassiveChangeQuantity(IFormFile files, Guid BiddingID)
        {

            auditLog.SetValues(auditLog, Entity.BiddingOfferSupplier, Galsavel.Milefen.Core.Audit.Action.Update, Fact.FileDownload, this.User.GetADUserEmail());

            // The upload runs first because the handler carries only this token, not the file
            // itself.
            Guid _fileToken = await generalFunctions.UploadFiletoBlob(files, string.Empty);
            BlobStorageFileHandler fileHandler = new BlobStorageFileHandler();
            fileHandler.auditLog = auditLog;
            fileHandler.Email = this.User.GetADUserEmail();
            fileHandler.UserID = this.User.GetADIdentifier();
            fileHandler.FileToken = _fileToken;
            // The bidding comes from the request argument rather than the session, so the caller
            // chooses which bidding is changed.
            await _BiddingOfferSupplier.UpdateMassiveChangeQuantity(auditLog, fileHandler, BiddingID);
        }

        public async Task UpdateMassiveProductQuality(IFormFile files, Guid BiddingID)
        {

            auditLog.SetValues(auditLog, Entity.BiddingOfferSupplier, Galsavel.Milefen.Core.Audit.Action.Select, Fact.FileExport, this.User.GetADUserEmail());

            // Same upload-and-wrap sequence as the quantity update; only the audit values and the
            // service call differ.
            Guid _fileToken = await generalFunctions.UploadFiletoBlob(files, string.Empty);
            BlobStorageFileHandler fileHandler = new BlobStorageFileHandler();
            fileHandler.auditLog = auditLog;
            fileHandler.Email = this.User.GetADUserEmail();
            fileHandler.UserID = this.User.GetADIdentifier();
            fileHandler.FileToken = _fileToken;
            await _BiddingOfferSupplier.UpdateMassiveProductQuality(auditLog, fileHandler, BiddingID);
        }

        public async Task RehabilitateMassiveAwardProduct(IFormFile files, Guid BiddingID, Boolean IsSimulated)
        {

            auditLog.SetValues(auditLog, Entity.BiddingOfferSupplier, Galsavel.Milefen.Core.Audit.Action.Select, Fact.FileExport, this.User.GetADUserEmail());

            Guid _fileToken = await generalFunctions.UploadFiletoBlob(files, string.Empty);
            BlobStorageFileHandler fileHandler = new BlobStorageFileHandler();
            fileHandler.auditLog = auditLog;
            fileHandler.Email = this.User.GetADUserEmail();
            fileHandler.UserID = this.User.GetADIdentifier();
            fileHandler.FileToken = _fileToken;
            // IsSimulated is passed through unchanged, so the service decides what a simulated run
            // does.
            await _BiddingOfferSupplier.RehabilitateMassiveAwardProduct(auditLog, fileHandler, BiddingID, IsSimulated);
        }

        public async Task ExecuteGenerateAwardMassive(Guid Id)
        {
            auditLog.SetValues(auditLog, Entity.BiddingOfferSupplier, Galsavel.Milefen.Core.Audit.Action.Select, Fact.FileExport, this.User.GetADUserEmail());

            // Only the id and the user's email are sent; no file is involved in generation.
            await _BiddingOfferSupplier.GenerateProductQualityMassive(auditLog, Id, this.User.GetADUserEmail());
        }

        public async Task ExecuteGenerateRehabilitateMassive(Guid Id, Boolean IsSimulated)
        {

            auditLog.SetValues(auditLog, Entity.BiddingOfferSupplier, Galsavel.Milefen.Core.Audit.Action.Select, Fact.FileExport, this.User.GetADUserEmail());

            // Like the rehabilitation upload, the simulation flag goes straight to the service.
            await _BiddingOfferSupplier.GenerateRehabilitateMassive(auditLog, Id, this.User.GetADUserEmail(), IsSimulated);

        }

        public async Task ExecuteGenerateExcelAwardMassive(Guid Id)
        {
            auditLog.SetValues(auditLog, Entity.BiddingOfferSupplier, Galsavel.Milefen.Core.Audit.Action.Select, Fact.FileExport, this.User.GetADUserEmail());

            await _BiddingOfferSupplier.GenerateExcelAwardMassive(auditLog, Id, this.User.GetADUserEmail());
        }
        public async Task<IActionResult> ExportProductQuality()
        {
            // "Ok" is returned once the export has been read.
            await ExecuteGenerateExcel(Guid.Parse(this.HttpContext.Session.GetString("BiddingID")));

            return Json("Ok");
        }
    }
}
