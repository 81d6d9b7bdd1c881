/*
 * Controller actions for the quotation side of a bidding, each returning a partial view or JSON
 * for the page that calls them. _Criteria copies the criteria of a podium criteria template onto a
 * bidding, but only after checking that the combined weights stay within 100. Information and
 * Quotation build view models with membership data, and Quotation also records the bidding and a
 * fresh token in session. _BiddingsuppliersProductBids links a supplier to a bidding, and
 * _statusBidding gathers the bidding, company, suppliers and products for one view. Every action
 * maps a service FaultException to status 505 with its message and any other exception to 500.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WebSite.Controllers;
using WebSite.Models;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Core = Galsavel.Milefen.Core;
using WebSite.Models.Extender;
using Microsoft.AspNetCore.Http;

using Microsoft.AspNetCore.Mvc;
using Kendo.Mvc.Extensions;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        /// <summary>
        /// Reads the criteria already on the bidding and the criteria of the chosen template. It
        /// rejects the request when their weights together exceed 100, then inserts the template
        /// criteria the bidding lacks and returns the model as JSON.
        /// </summary>
        public async Task<IActionResult> _Criteria(BiddingPodiumCriteriaViewModel model)
        {
            //Ajuste de consulta
            var criteria = await _BiddingPodiumCriteriaService.GetListByIdOptionTwo(this.auditLog, model.BiddingID, null);

            var templateCriteria = await _serviceTemplatePodiumCriteriaTemplate.GetListParent(
                model.PodiumCriteriaTemplateID);

            // The sum counts every existing criterion and every template criterion before any
            // duplicates are filtered out. For example, existing weights 40 + 30 and template
            // weights 20 + 15 give 105, so nothing is inserted.
            decimal sumWeight = 0;

            foreach (var item in criteria.Data)
            {
                sumWeight += item.BiddingPodiumCriteriaWeight;
            }

            foreach (var item in templateCriteria.Data)
            {
                sumWeight += item.TemplatePodiumCriteriaTemplateWeight;
            }

            if (sumWeight > 100)
            {
                // Returns before the try block, so no criterion has been added when the limit is
                // exceeded.
                return StatusCode(505, "Los pesos superan el 100%, porfavor elimine algunos criterios");
            }

            try
            {
                // With an empty template, nothing is inserted and the unchanged model is returned.
                if (templateCriteria.Data.Count() > 0)
                {

                    foreach (var DomainCriteria in templateCriteria.Data)
                    {
                        //Temporal para almacenar los criterios existentes en la oferta
                        Guid first = Guid.Empty;
                        // Both stay Guid.Empty when no existing criterion carries the matching
                        // flag; otherwise they take the first flagged criterion's ID.
                        Guid second = Guid.Empty;

                        //Se valida si se trata de una oferta o cotización 
                        if (criteria.Data.Count() > 0)
                        {
                            //Se busca el criterio en el cual  aplicara la diferencia sin igualdad 
                            if (criteria.Data.Where(pc => pc.BiddingPodiumCriteriaFirstUnequal == true).Count() > 0)
                            { first = criteria.Data.Where(pc => pc.BiddingPodiumCriteriaFirstUnequal == true).FirstOrDefault().PodiumCriteria.PodiumCriteriaID; }
                            //Se busca el segundo criterio en el cual  aplicara la relacion de los  primeros
                            if (criteria.Data.Where(pc => pc.BiddingPodiumCriteriaSecondUnequal == true).Count() > 0)
                            { second = criteria.Data.Where(pc => pc.BiddingPodiumCriteriaSecondUnequal == true).FirstOrDefault().PodiumCriteria.PodiumCriteriaID; }


                                // Skips a template criterion whose PodiumCriteriaID is already
                                // present on the bidding, so running this again does not add
                                // duplicates.
                                if (!criteria.Data.Any(c => c.PodiumCriteria.PodiumCriteriaID == DomainCriteria.PodiumCriteria.PodiumCriteriaID))
                                {
                                    // Also skips the criterion when its ID matches the bidding's
                                    // criterion flagged first-unequal or second-unequal.
                                    if (!first.Equals(DomainCriteria.PodiumCriteria.PodiumCriteriaID) && !second.Equals(DomainCriteria.PodiumCriteria.PodiumCriteriaID))
                                    {
                                        // model.Domain is replaced for each insert, so the JSON
                                        // returned at the end holds only the last criterion added.
                                        model.Domain = new Models.Extender.BiddingPodiumCriteriaModel();
                                        model.Domain.Bidding = new Core.Domain.Bidding.Bidding<Guid>() { BiddingID = model.BiddingID };
                                        model.Domain.PodiumCriteria = new Core.Domain.IFF.PodiumCriteria<Guid>()
                                        {
                                            PodiumCriteriaID = DomainCriteria.PodiumCriteria.PodiumCriteriaID,
                                            PodiumCriteriaName = DomainCriteria.PodiumCriteria.PodiumCriteriaName
                                        };
                                        model.Domain.BiddingPodiumCriteriaWeight = DomainCriteria.TemplatePodiumCriteriaTemplateWeight;
                                        model.Domain.BiddingPodiumCriteriaFirstUnequal = DomainCriteria.TemplatePodiumCriteriaTemplateFirstUnequal;
                                        model.Domain.BiddingPodiumCriteriaSecondUnequal = DomainCriteria.TemplatePodiumCriteriaTemplateSecondUnequal;
                                        // The audit log is stamped with entity, action and user
                                        // email before each Add, because the same auditLog
                                        // instance is reused for every call.
                                        this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.BiddingPodiumCriteria, Core.Audit.Action.AddNew, Core.Audit.Fact.Click, User.GetADUserEmail());
                                        var Insert = await _BiddingPodiumCriteriaService.Add(this.auditLog, model.Domain);

                                    }
                                }

                        }
                        else
                        {

                            // The bidding has no criteria yet, so every template criterion is
                            // copied with its weight and unequal flags, without any filtering.
                            model.Domain = new Models.Extender.BiddingPodiumCriteriaModel();
                            model.Domain.Bidding = new Core.Domain.Bidding.Bidding<Guid>() { BiddingID = model.BiddingID };
                            model.Domain.PodiumCriteria = new Core.Domain.IFF.PodiumCriteria<Guid>()
                            {
                                PodiumCriteriaID = DomainCriteria.PodiumCriteria.PodiumCriteriaID,
                                PodiumCriteriaName = DomainCriteria.PodiumCriteria.PodiumCriteriaName
                            };
                            model.Domain.BiddingPodiumCriteriaWeight = DomainCriteria.TemplatePodiumCriteriaTemplateWeight;
                            model.Domain.BiddingPodiumCriteriaFirstUnequal = DomainCriteria.TemplatePodiumCriteriaTemplateFirstUnequal;
                            model.Domain.BiddingPodiumCriteriaSecondUnequal = DomainCriteria.TemplatePodiumCriteriaTemplateSecondUnequal;
                            this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.BiddingPodiumCriteria, Core.Audit.Action.AddNew, Core.Audit.Fact.Click, User.GetADUserEmail());
                            var Insert = await _BiddingPodiumCriteriaService.Add(this.auditLog, model.Domain);

                        }




                    }


                }

                return Json(model);



            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
        /// <summary>
        /// Builds the view model for the create-bidding view from the given ID and the current
        /// role's membership data. It also places the manufacturer list in ViewBag for the partial
        /// view.
        /// </summary>
        public async Task<IActionResult> Information(Guid Id)
        {

            try
            {
                var model = new BiddingProductViewModel();

               

                model.Identifier = Id;

               
                

                model.MemberShip = await _serviceMemberShip.GetInformation(this.auditLog,
                    User.GetADUserRole(), Modulos.BiddingManagement, Vistas.CreateBidding, null);

                ViewBag.Manufacturer = _ManufacturerService.ManufacturerList;

                return PartialView(model);

            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Prepares the quotation view and stores the bidding ID in session. Each call also writes
        /// a new random Token to session, replacing any earlier one.
        /// </summary>
        public async Task<IActionResult> Quotation(Guid Id)
        {
            try
            {
                var model = new BiddingViewModel();

                this.HttpContext.Session.SetString("BiddingID", Id.ToString());
                this.HttpContext.Session.SetString("Token", Guid.NewGuid().ToString());
                model.Identifier = Id;

                model.MemberShip = await _serviceMemberShip.GetInformation(this.auditLog,
                    User.GetADUserRole(), Modulos.BiddingManagement, Vistas.Quotation, null);






                return PartialView(model);


            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

        }
        /// <summary>
        /// Registers a supplier on a bidding and returns the model with the generated
        /// BiddingSupplierID as JSON.
        /// </summary>
        public async Task<IActionResult> _BiddingsuppliersProductBids(BiddingSupplierViewModel model)
        {

            // These assignments come before the try block. An exception here, for example when
            // model.Domain is null, is not turned into the 505 or 500 responses below.
            model.Domain.Bidding = new Core.Domain.Bidding.Bidding<Guid>() { BiddingID = model.BiddingID };
            model.Domain.Supplier = new Core.Domain.Supplier.Supplier<Guid>() { SupplierID = model.SupplierID };

            try
            {

                this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.BiddingSupplier, Core.Audit.Action.AddNew, Core.Audit.Fact.Click, User.GetADUserEmail());
                var result1 = await _BiddingsupplierService.Add(this.auditLog, model.Domain);
                // Copies the ID the service generated back into the model, so the caller can refer
                // to the new link.
                model.Domain.BiddingSupplierID = result1.BiddingSupplierID;


                return Json(model);


            }

            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Assembles everything the bidding status view needs: the bidding itself, the first
        /// company, the bidding's suppliers and its products. Visible is passed through unchanged
        /// as BiddingStatus.
        /// </summary>
        public async Task<IActionResult> _statusBidding(bool Visible, Guid Id)
        {
            try
            {
                var model = new BiddingViewModel();
                model.Identifier = Id;

                var searchCompanySupplier = await _serviceBidding.GetByIdOptionTwo(this.auditLog, model.Identifier);
                // Serializes the service result and deserializes it into BiddingModel, which maps
                // it across by matching property names rather than copying fields by hand.
                model.Domain =  Newtonsoft.Json.JsonConvert.DeserializeObject<BiddingModel>(Newtonsoft.Json.JsonConvert.SerializeObject(searchCompanySupplier));

                // Uses whichever company the service returns first; no filter by bidding is
                // applied.
                var searchCompany = await _CompanyService.GetFirst(this.auditLog);
                model.Company = searchCompany;

                model.MemberShip = await _serviceMemberShip.GetInformation(this.auditLog,
                    User.GetADUserRole(), Modulos.BiddingManagement, Vistas.Bidding, null);

                    var searchSupplier = await _BiddingsupplierService.GetListById(this.auditLog, Id);
                                     model.BiddingSupplier = searchSupplier.Data;

                    // Loads the bidding's products by the same ID, with null as the second
                    // argument.
                    var searchBiddingProduct = await _service.GetById(
               Id, null);
                    model.BiddingProductBiddings = searchBiddingProduct.Data;

                    model.BiddingStatus = Visible;

                    return PartialView(model);

            }
            catch (System.ServiceModel.FaultException ex)
            {
                // Here the non-generic FaultException is caught, so any fault type yields 505,
                // whereas the other actions catch only FaultException<ExceptionDetail>.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
    }
}
