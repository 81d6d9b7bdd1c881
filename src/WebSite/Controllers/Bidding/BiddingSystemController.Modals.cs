/*
 * Serves the bidding controller's modal dialogs and two small saves. ModalBOS builds the
 * offer-supplier modal: it reads the membership info, takes or creates a concurrence lock on the
 * bidding product, copies the first stored offer for the bidding and product, and adds the podium
 * list and the awarded-option IDs for positions 1 to 3. UpdateBiddingSupplier and CreateBidding
 * wrap the posted IDs in domain objects, set the shared auditLog for the action, and call the
 * matching service. The other two actions only assemble view models for partial views.
 */
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Membership;
using System.ServiceModel;
using Galsavel.Milefen.Core.Domain.Concurrence;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Supplier;
using WebSite.Models.Extender;
using Newtonsoft.Json.Linq;
using Galsavel.Milefen.Core.Audit;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.Bidding
{
    /// <summary>
    /// Controller de el proceso de adjudicacion / Bidding
    /// </summary>
    public partial class BiddingSystemController : BaseController
    {

        /// <summary>
        /// Modal para hacer insert y/o update del BidddingSupplier
        /// </summary>
        /// <param name="ProductID"></param>
        /// <param name="BiddingID"></param>
        /// <param name="BiddingProductID"></param>
        /// <returns></returns>
        [HttpGet]
        public async Task<IActionResult> ModalBOS(Guid ProductID, Guid BiddingID, Guid BiddingProductID)
        {

            try
            {
                var model = new BiddingOfferSupplierViewModel();
                model.ProductID = ProductID;
                model.BiddingID = BiddingID;
                model.BiddingProductID = BiddingProductID;

                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.WebAdmin, Vistas.ModalCotizacion);

                Concurrence<Guid> concurrence = await _ConcurrenceService.GetByDocument(auditLog, BiddingProductID);
                // An empty ConcurrenceID means no lock record exists for this bidding product, so
                // a new locked record is created with the current user as holder; otherwise the
                // stored holder is kept and shown.
                if (concurrence.ConcurrenceID.Equals(Guid.Empty))
                {
                    // If no document type has the name of DocumentType.Proceso, documentType is
                    // null and the initializer below throws, which the general catch turns into a
                    // 500.
                    var documentType = (from doc in (await _ServiceDocumentType.GetList()).Data where doc.DocumentTypeName.Equals(DocumentType.Proceso.ToString()) select doc).FirstOrDefault();

                    concurrence = new Concurrence<Guid>
                    {
                        ConcurrenceID = Guid.NewGuid(),
                        ConcurrenceDate = DateTime.Now,
                    
                        DocumentType = new DocumentType<Guid> { DocumentTypeID = documentType.DocumentTypeID },
                        ConcurrenceLock = true,
                        ConcurrenceDocumentID = BiddingProductID,
                        ConcurrenceUser = new ConcurrenceUser<Guid> { ConcurrenceUserID = User.GetADIdentifier() }
                    };

                    // The audit values are set just before Add so that this write is logged as a
                    // Concurrence create by the current user.
                    auditLog.SetValues(auditLog, Entity.Concurrence, Action.Create, Fact.CRDST, User.GetADUserEmail());
                    var conccurence= await _ConcurrenceService.Add(auditLog, concurrence);
                    // The returned concurrence gets a user holding only the current user's ID, so
                    // the view sees the current user as the lock holder.
                    conccurence.ConcurrenceUser = new ConcurrenceUser<Guid> { ConcurrenceUserID = User.GetADIdentifier() };

                    model.UserAD = User.GetADIdentifier();
                    model.Concurrence = conccurence;
                  
                }

                else
                {
                    // The holder's display name is resolved from the stored user ID, since the
                    // record carries only the ID.
                    concurrence.ConcurrenceUser.ConcurrenceUserName = User.GetADUserNameByID(concurrence.ConcurrenceUser.ConcurrenceUserID);
                    model.Concurrence = concurrence;

                    // Only a lock held by another user sets LockConcurrence; when the current user
                    // holds it, the flag stays as the new view model set it.
                    if (concurrence.ConcurrenceUser.ConcurrenceUserID != User.GetADIdentifier())
                    { model.LockConcurrence = true; }
                    model.UserAD = User.GetADIdentifier();
                }


                var BiddingOfferSupplier = await _BiddingOfferSupplier.GetListByOtherValues(auditLog, BiddingID, ProductID);
                model.Domain = new BiddingOfferSupplierModel();

                // Only the first matching offer is copied into Domain; with no offers, Domain
                // keeps the values of a new BiddingOfferSupplierModel.
                if (BiddingOfferSupplier.Data.ToList().Count != 0)
                {
                    model.Domain.BiddingSupplier = BiddingOfferSupplier.Data.FirstOrDefault().BiddingSupplier;
                    model.Domain.Manufacturer = BiddingOfferSupplier.Data.FirstOrDefault().Manufacturer;
                    model.Domain.BiddingProduct = BiddingOfferSupplier.Data.FirstOrDefault().BiddingProduct;
                    model.Domain.ProductSupplierProduct = BiddingOfferSupplier.Data.FirstOrDefault().ProductSupplierProduct;
                    model.Domain.Quantity = BiddingOfferSupplier.Data.FirstOrDefault().Quantity;
                    model.Domain.AwardChangeComment = BiddingOfferSupplier.Data.FirstOrDefault().AwardChangeComment;
                    model.Domain.AwardChangeReason = BiddingOfferSupplier.Data.FirstOrDefault().AwardChangeReason;
                }

                var BOSList = await _BiddingOfferSupplier.GetPodiumByBiddingProduct(auditLog, BiddingProductID);
                var filters = await _AwardedOptionService.GetList();

                // Each of positions 1, 2 and 3 needs an awarded option; if one is missing,
                // FirstOrDefault gives null, reading AwardedOptionID throws, and the action
                // returns 500.
                model.AwardedOption1 = filters.Data.Where(ao => ao.AwardedOptionPosition == 1).FirstOrDefault().AwardedOptionID;
                model.AwardedOption2 = filters.Data.Where(ao => ao.AwardedOptionPosition == 2).FirstOrDefault().AwardedOptionID;
                model.AwardedOption3 = filters.Data.Where(ao => ao.AwardedOptionPosition == 3).FirstOrDefault().AwardedOptionID;
                model.BOSList = BOSList.Data;

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // Service faults return status 505 with only the fault message; any other
                // exception returns 500 with the exception as the body.
                return StatusCode(505, ex.Message);
            }
            catch (Exception er)
            {
                return StatusCode(500, er);
            }
        }

        /// <summary>
        /// Guarda la data del BiddingSupplier
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        public async Task<JsonResult> UpdateBiddingSupplier(BiddingSupplierViewModel model)
        {
            // The bidding and supplier references carry only their IDs taken from the posted
            // model; this action has no try/catch, so a failing Update propagates.
            model.Domain.Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>
            {
                BiddingID = model.BiddingID
            };

            model.Domain.Supplier = new Galsavel.Milefen.Core.Domain.Supplier.Supplier<Guid>
            {
                SupplierID = model.SupplierID
            };

            auditLog.SetValues(auditLog, Entity.BiddingSupplier, Action.Update, Fact.CRDST, User.GetADUserEmail());
            await _BiddingsupplierService.Update(auditLog,model.Domain);
            // The posted model is echoed back as JSON, whatever the service changed.
            return Json(model);
        }

        /// <summary>
        /// modal de el productSupplier
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public async Task<IActionResult> ModalBiddingProduct()
        {
            try
            {
                var model = new BiddingProductViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.WebAdmin, Vistas.ModalProducto);

                // The manufacturer list reaches the partial view through ViewBag, not the model.
                var Manufacturer = _ManufacturerService.ManufacturerList;
                ViewBag.Manufacturer = Manufacturer;

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception er)
            {
                return StatusCode(500, er);
            }
        }

        /// <summary>
        /// Crea un nuevo Bidding
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> CreateBidding()
        {
            var model = new BiddingViewModel();
            // A new bidding starts with an empty status ID and the current user's ID, and the
            // model is returned as posted.
            model.Domain = new BiddingModel
            {
                BiddingStatus = new BiddingStatus<Guid> { BiddingStatusID = Guid.Empty },
                UserID = User.GetADIdentifier()
            };

            try
            {
                auditLog.SetValues(auditLog, Entity.Bidding, Action.Create, Fact.CRDST, User.GetADUserEmail());
                await _serviceBidding.Add(auditLog, model.Domain);
                return Json(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception er)
            {
                // Unlike the other actions, a general error here is returned as a JSON body with
                // the default success status rather than a 500.
                return Json(er);
            }
        }

        /// <summary>
        /// Builds the product form model from the passed IDs only, with no service call;
        /// productcode is not read.
        /// </summary>
        [HttpGet]
        public IActionResult ModalBiddingProductUpdate(Guid BiddingProductID, Guid BiddindID, Guid ProductID, string productcode)
        {
            try
            {
                auditLog.SetValues(auditLog, Entity.ServiceObject, Action.Read, Fact.CRDST, User.GetADUserEmail());
                var view = new BiddingProductViewModel
                {
                    Domain = new BiddingProductModel
                    {
                        BiddingProductID = BiddingProductID,
                        Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>
                        { BiddingID = BiddindID },
                        Product = new Galsavel.Milefen.Core.Domain.Product.Product<Guid>
                        { ProductID = ProductID },
                    }
                };

                // This second SetValues replaces the read values set above, and since nothing is
                // saved here, neither is passed to a service.
                auditLog.SetValues(auditLog, Entity.BiddingProducts, Action.Update, Fact.CRDST, User.GetADUserEmail());

                // The shared _FormBiddingProduct partial is rendered instead of a view named after
                // this action.
                return PartialView("_FormBiddingProduct", view);
            }
            catch (Exception err)
            {
                // Any error returns a bare 500 with no body.
                return StatusCode(500);
            }
        }
    }
}
