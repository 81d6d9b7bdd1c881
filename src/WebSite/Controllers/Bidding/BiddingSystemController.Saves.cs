/*
 * Saves bidding data from posted view models: the award of up to three supplier options for a
 * bidding product, the rehabilitation of an offer, bidding product create and update, and award
 * confirmation. Each action builds domain objects from the model, then calls its service and
 * returns the model or "OK" as JSON. The shared auditLog field is refreshed with SetValues right
 * before each service call, so every update carries its own entity, action and user email.
 * Validation failures and service faults come back as status 505 with a Spanish message for the
 * client to show.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Kendo.Mvc.Extensions;
using System.ServiceModel;
using WebSite.Models.Extender;
using Galsavel.Milefen.UI.WebAdmin.Controllers;
using Microsoft.AspNetCore.Http;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Domain.Contract;
using ExcelDataReader;
using Galsavel.Milefen.Core.Domain.Product;
using Microsoft.AspNetCore.Hosting;
using Galsavel.Milefen.Core.Domain.Bidding;
using Newtonsoft.Json;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Audit;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        #region Bidding Offer Supplier        
        /// <summary>
        /// Validates the chosen options, then resets every offer listed in BOSList, then writes one
        /// offer for each non-empty option, in that order.
        /// </summary>
        public async Task<IActionResult> BiddingOfferSupplier_Save(BiddingOfferSupplierViewModel model)
        {
            //Validaciones. 
            if (model.SupplierIDOption1 == Guid.Empty && model.SupplierIDOption2 == Guid.Empty && model.SupplierIDOption3 == Guid.Empty)
                return StatusCode(505, "Por favor seleccione un proveedor");
            // Two options clash only when they are equal and both non-empty. For example, Option1
            // = A, Option2 = empty and Option3 = A is rejected by the third clause, while two
            // empty options pass.
            if (
                    (model.SupplierIDOption1.Equals(model.SupplierIDOption2) && model.SupplierIDOption1 != Guid.Empty && model.SupplierIDOption2 != Guid.Empty) ||
                    (model.SupplierIDOption2.Equals(model.SupplierIDOption3) && model.SupplierIDOption2 != Guid.Empty && model.SupplierIDOption3 != Guid.Empty) ||
                    (model.SupplierIDOption3.Equals(model.SupplierIDOption1) && model.SupplierIDOption3 != Guid.Empty && model.SupplierIDOption1 != Guid.Empty)
                )
                return StatusCode(505, "Un proveedor no puede ser dos opciones");
            // A changed award needs a comment and a reason before anything is written.
            if (model.Changed)
            {
                // The null-or-empty check must run first, because the Length test below would
                // throw on a null comment.
                if (String.IsNullOrEmpty(model.Domain.AwardChangeComment))
                    return StatusCode(505, "Debe escribir una razón válida para el cambio de adjudicación");
                // A 29-character comment is rejected, while one of exactly 30 passes, since 30 <
                // 30 is false.
                if (model.Domain.AwardChangeComment.Length < 30)
                    return StatusCode(505, "La razón debe superar los 30 caracteres");
                if (model.AwardChangeReasonID.Equals(Guid.Empty))
                    return StatusCode(505, "Debe seleccionar una razón válida");
            }
            // Set even when Changed is false, so the reset and option updates below always carry
            // the posted reason ID, which may be Guid.Empty.
            model.Domain.AwardChangeReason = new AwardChangeReason<Guid>() { AwardChangeReasonID = model.AwardChangeReasonID };
            //Reseteando todas las opciones
            foreach (BiddinOfferSupplier<Guid> BOS in model.BOSList)
            {
                // Each existing offer is sent to Update with awarded option name "999" and empty
                // supplier, product and rehabilitate IDs, together with the current change comment
                // and reason.
                BOS.AwardedOption = new AwardedOption<Guid>() { AwardedOptionName = "999" };
                BOS.BiddingSupplier = new Galsavel.Milefen.Core.Domain.Bidding.BiddingSupplier<Guid> { BiddingSupplierID = Guid.Empty };
                BOS.BiddingProduct = new Galsavel.Milefen.Core.Domain.Bidding.BiddingProduct<Guid> { BiddingProductID = Guid.Empty };
                BOS.RehabilitateReason = new RehabilitateReason<Guid>() { RehabilitateReasonID = Guid.Empty };
                BOS.AwardChangeComment = model.Domain.AwardChangeComment;
                BOS.AwardChangeReason = model.Domain.AwardChangeReason;
                // auditLog is one shared instance, so its values are set again before every Update
                // rather than once for the loop.
                auditLog.SetValues(auditLog, Entity.BiddingOfferSupplier, Action.Edited, Fact.BD, User.GetADUserEmail());
                await _BiddingOfferSupplier.Update(auditLog, BOS);
            }
            //Guardando las opciones nuevas.
            if (model.SupplierIDOption1 != Guid.Empty)
            {
                // The initializer is evaluated before the assignment, so the quality ID, comment
                // and reason are read from the previous Domain. Option 2 and option 3 then read
                // them from the object written just before, which copied the same values, so they
                // carry through all three options.
                model.Domain = new BiddingOfferSupplierModel()
                {
                    BiddingProduct = new Galsavel.Milefen.Core.Domain.Bidding.BiddingProduct<Guid> { BiddingProductID = model.BiddingProductID },
                    BiddingSupplier = new Galsavel.Milefen.Core.Domain.Bidding.BiddingSupplier<Guid> { BiddingSupplierID = model.SupplierIDOption1 },
                    AwardedOption = new AwardedOption<Guid> { AwardedOptionName = "Opcion 1" },
                    ProductSupplierProduct = new Galsavel.Milefen.Core.Domain.Product.ProductSupplierProduct<Guid> { ProductQuality = new ProductQuality<Guid> { ProductQualityID = model.Domain.ProductSupplierProduct.ProductQuality.ProductQualityID } },
                    RehabilitateReason = new RehabilitateReason<Guid>() { RehabilitateReasonID = Guid.Empty },
                    AwardChangeComment = model.Domain.AwardChangeComment,
                    AwardChangeReason = model.Domain.AwardChangeReason
                };
                auditLog.SetValues(auditLog, Entity.BiddingOfferSupplier, Action.Edited, Fact.BD, User.GetADUserEmail());
                await _BiddingOfferSupplier.Update(auditLog, model.Domain);
            }
            // Each option is written independently. With only Option1 and Option3 set, offers
            // named "Opcion 1" and "Opcion 3" are written and "Opcion 2" is skipped.
            if (model.SupplierIDOption2 != Guid.Empty)
            {
                model.Domain = new BiddingOfferSupplierModel()
                {
                    BiddingProduct = new Galsavel.Milefen.Core.Domain.Bidding.BiddingProduct<Guid> { BiddingProductID = model.BiddingProductID },
                    BiddingSupplier = new Galsavel.Milefen.Core.Domain.Bidding.BiddingSupplier<Guid> { BiddingSupplierID = model.SupplierIDOption2 },
                    AwardedOption = new AwardedOption<Guid> { AwardedOptionName = "Opcion 2" },
                    ProductSupplierProduct = new Galsavel.Milefen.Core.Domain.Product.ProductSupplierProduct<Guid> { ProductQuality = new ProductQuality<Guid> { ProductQualityID = model.Domain.ProductSupplierProduct.ProductQuality.ProductQualityID } },
                    RehabilitateReason = new RehabilitateReason<Guid>() { RehabilitateReasonID = Guid.Empty },
                    AwardChangeComment = model.Domain.AwardChangeComment,
                    AwardChangeReason = model.Domain.AwardChangeReason
                };
                auditLog.SetValues(auditLog, Entity.BiddingOfferSupplier, Action.Edited, Fact.BD, User.GetADUserEmail());
                await _BiddingOfferSupplier.Update(auditLog, model.Domain);
            }
            if (model.SupplierIDOption3 != Guid.Empty)
            {
                model.Domain = new BiddingOfferSupplierModel()
                {
                    BiddingProduct = new Galsavel.Milefen.Core.Domain.Bidding.BiddingProduct<Guid> { BiddingProductID = model.BiddingProductID },
                    BiddingSupplier = new Galsavel.Milefen.Core.Domain.Bidding.BiddingSupplier<Guid> { BiddingSupplierID = model.SupplierIDOption3 },
                    AwardedOption = new AwardedOption<Guid> { AwardedOptionName = "Opcion 3" },
                    ProductSupplierProduct = new Galsavel.Milefen.Core.Domain.Product.ProductSupplierProduct<Guid> { ProductQuality = new ProductQuality<Guid> { ProductQualityID = model.Domain.ProductSupplierProduct.ProductQuality.ProductQualityID } },
                    RehabilitateReason = new RehabilitateReason<Guid>() { RehabilitateReasonID = Guid.Empty },
                    AwardChangeComment = model.Domain.AwardChangeComment,
                    AwardChangeReason = model.Domain.AwardChangeReason
                };
                auditLog.SetValues(auditLog, Entity.BiddingOfferSupplier, Action.Edited, Fact.BD, User.GetADUserEmail());
                await _BiddingOfferSupplier.Update(auditLog, model.Domain);
            }
            // Domain now holds the last option written. Validation guarantees at least one option
            // was non-empty.
            return Json(model);
        }

        /// <summary>
        /// Sends one offer back to rehabilitation with its reason, flagging Rehabilitate and
        /// SendNotificationEmail and clearing the supplier, product and change reason IDs.
        /// </summary>
        public async Task<IActionResult> BiddingOfferSupplier_Save_Rehabilitate(BiddingOfferSupplierViewModel model)
        {
            // RehabilitateReasonID must be present, because casting a null value to Guid throws
            // InvalidOperationException before anything is saved.
            model.Domain.RehabilitateReason = new RehabilitateReason<Guid>() { RehabilitateReasonID = (Guid)model.RehabilitateReasonID };
            model.Domain.Rehabilitate = true;
            model.Domain.SendNotificationEmail = true;
            model.Domain.BiddingSupplier = new Galsavel.Milefen.Core.Domain.Bidding.BiddingSupplier<Guid>() { BiddingSupplierID = Guid.Empty };
            model.Domain.BiddingProduct = new Galsavel.Milefen.Core.Domain.Bidding.BiddingProduct<Guid>() { BiddingProductID = Guid.Empty };
            // The awarded option is written with name "666", and the change reason ID is set to
            // Guid.Empty.
            model.Domain.AwardedOption = new AwardedOption<Guid>() { AwardedOptionName = "666" };
            model.Domain.AwardChangeReason = new AwardChangeReason<Guid>() { AwardChangeReasonID = Guid.Empty };
            auditLog.SetValues(auditLog, Entity.BiddingOfferSupplier, Action.Edited, Fact.BD, User.GetADUserEmail());
            await _BiddingOfferSupplier.Update(auditLog, model.Domain);
            return Json(model);
        }
        #endregion

        #region BiddingProduct        
        //Bidding Product        
        public async Task<IActionResult> BiddingProduct_Save(BiddingProductViewModel model)
        {
            // Only the IDs are wrapped in stub objects, which is enough for the service to link
            // the product to its bidding.
            model.Domain.Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>() { BiddingID = model.BiddingID };
            model.Domain.Product = new Galsavel.Milefen.Core.Domain.Product.Product<Guid>() { ProductID = model.ProductID };
            try
            {
                // An empty ID marks a new product. The generated ID is copied back so the returned
                // JSON carries it, and a later save of the same model takes the Update branch.
                if (model.Domain.BiddingProductID == Guid.Empty)
                {
                    auditLog.SetValues(auditLog, Entity.BiddingProduct, Action.Created, Fact.BD, User.GetADUserEmail());
                    BiddingProduct<Guid> BPS = await _service.Add(auditLog, model.Domain);
                    model.Domain.BiddingProductID = BPS.BiddingProductID;
                }
                else
                {
                    auditLog.SetValues(auditLog, Entity.BiddingProduct, Action.Edited, Fact.BD, User.GetADUserEmail());
                    await _service.Update(auditLog, model.Domain);
                }
                return Json(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, (ex as Exception).Message);
            }
            catch (Exception e)
            {
                // Any other error returns 500 with the exception object as the body.
                return StatusCode(500, e);
            }
        }

        /// <summary>
        /// Copies only SKU, comment, manufacturer fields, quantity and delivery date into a fresh
        /// object, stamps the caller's identifier, and hands it to the work data service as an
        /// individual product update.
        /// </summary>
        public async Task<IActionResult> BiddingProduct_Update(BiddingProduct<Guid> model)
        {
            BiddingProduct<Guid> BPro = new BiddingProduct<Guid>();
            BPro.Product = new Galsavel.Milefen.Core.Domain.Product.Product<Guid>();
            BPro.Product.ProductSKU = model.Product.ProductSKU;
            BPro.BiddingProductComment = model.BiddingProductComment;
            BPro.ManufacturerID = model.ManufacturerID;
            BPro.ManufacturerRequired = model.ManufacturerRequired;
            BPro.BiddingProductQuantity = model.BiddingProductQuantity;
            // A missing delivery date defaults to the current local time, so the service always
            // receives a value.
            if (model.BiddingProductDeliveryDate == null)
            {
                BPro.BiddingProductDeliveryDate = DateTime.Now;
            }
            else
            {
                BPro.BiddingProductDeliveryDate = model.BiddingProductDeliveryDate;
            }
            // Taken from the signed-in user, not from the posted model.
            BPro.Identifier = User.GetADIdentifier();
            auditLog.SetValues(auditLog, Entity.BiddingWorkData, Action.Updated, Fact.BD, User.GetADUserEmail());
            await _BiddingWorkDataService.UpdateBiddingWorkDataIndividualProduct(auditLog, BPro);
            return Json("OK");
        }

        /// <summary>
        /// Saves a posted bidding product directly through the bidding product service.
        /// </summary>
        public async Task<ActionResult> BiddingProduct_Save_Individual(BiddingProduct<Guid> model)
        {
            BiddingProduct<Guid> BPro = new BiddingProduct<Guid>();
            // BPro refers to the posted model itself, so the date default below is written onto
            // the model that is sent to Update.
            BPro = model;
            if (BPro.BiddingProductDeliveryDate == null)
            {
                BPro.BiddingProductDeliveryDate = DateTime.Now;
            }
            auditLog.SetValues(auditLog, Entity.BiddingProduct, Action.Edited, Fact.BD, User.GetADUserEmail());
            await _service.Update(auditLog, BPro);
            return Json("OK");
        }
        #endregion

        /// <summary>
        /// Saves the awarded and available quantities of each item's ProductSupplierProduct, then
        /// may start the automatic re-award for one bidding product.
        /// </summary>
        public async Task<JsonResult> ConfirmAwardInSAP(IEnumerable<BiddinOfferSupplier<Guid>> model)
        {
            Guid BiddingProductID = Guid.Empty;
            Guid BiddingID = Guid.Empty;
            bool Awarded = false;
            // Awarded and both IDs are overwritten on each pass, so only the last item's values
            // reach AwardAutomaticProcess. With items A then B, B's bidding and product IDs are
            // used.
            foreach (var item in model)
            {
                // When the last item's product is already awarded (ordered), the automatic
                // re-award below is skipped. With an empty model, Awarded stays false and both IDs
                // stay Guid.Empty.
                Awarded = item.BiddingProduct.Awarded;
                BiddingProductID = item.BiddingProduct.BiddingProductID;
                BiddingID = item.BiddingProduct.Bidding.BiddingID;
                //Guarda la cantidad adjudicada y disponible del producto.
                auditLog.SetValues(auditLog, Entity.BiddingOfferSupplier, Action.Edited, Fact.BD, User.GetADUserEmail());
                // Each item's update is awaited before the next one starts, so the quantities are
                // saved one at a time in list order.
                await _ProductSupplierProductService.Update(auditLog, item.ProductSupplierProduct);
            }
            //En caso de que el producto ya sea adjudicado (ordenado), no se debería ejecutar proceso de re-adjudicación automático
            if (!Awarded) await _BiddingOfferSupplier.AwardAutomaticProcess(auditLog, BiddingID, BiddingProductID);               
            return Json(model);
        }
    }
}
