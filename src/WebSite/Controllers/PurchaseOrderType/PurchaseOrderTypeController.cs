/*
 * Serves the purchase order type catalog screens and their grid, and saves, updates and deletes
 * records through the injected service. Index, GridPurchaseOrderType and PurchaseOrderTypeGet each
 * fetch membership information for the user's AD role and a different view, then render it.
 * GetList turns a Kendo grid request into a paged result. Write actions first stamp the single
 * AuditLog made in the constructor with entity, action, outcome and user email, then pass it to
 * the service. Actions that catch errors return 505 with the message for
 * FaultException<ExceptionDetail> and 500 for anything else.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Kendo.Mvc.UI;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.Core.Infrastructure;
using WebSite.Models.Extender;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using System.ServiceModel;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.IFF;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.PurchaseOrderType
{
    public class PurchaseOrderTypeController : BaseController
    {
        private IPurchaseOrderTypeService _service;
        private IDomainObjectRoleService _serviceMemberShip;

        GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Built once per controller instance with the company and app. SetValues rewrites it
        /// before each write, so every write call sees the values of its own action.
        /// </summary>
        AuditLog auditLog;


        private AzureAdOptions azureAdOptions;

        public PurchaseOrderTypeController(IPurchaseOrderTypeService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            this._service = service;
            this._serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;


            // Guid.Parse throws if the configured CompanyID is not a GUID, so the controller
            // cannot be constructed and no action runs.
            auditLog = new AuditLog()
            {
                CompanyID = Guid.Parse(this.azureAdOptions.CompanyID),
                App = App.Web

            };
        }

        public async Task<IActionResult> Index()
        {
            try
            {
                var domainView = new PurchaseOrderTypeViewModel();

                // Membership is requested for the catalog view with the user's AD role. The same
                // auditLog instance is passed as it currently stands.
                domainView.MemberShip = await this._serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.IFF, Vistas.PurchaseOrderTypeCatalog);


                return View(domainView);
            }
            catch (FaultException<ExceptionDetail> exMsg)
            {

                // This catch must stay above the general one: a service fault returns 505 with
                // only its message, and every other exception returns 500.
                return StatusCode(505, exMsg.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

        }



        public async Task<IActionResult> GridPurchaseOrderType()
        {
            try
            {
                var domainView = new PurchaseOrderTypeViewModel();

                // Uses the PurchaseOrderType view rather than the catalog view, so the grid
                // partial can get different membership data from the page around it.
                domainView.MemberShip = await this._serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.IFF, Vistas.PurchaseOrderType);

                return PartialView(domainView);
            }
            catch (FaultException<ExceptionDetail> exMsg)
            {

                return StatusCode(505, exMsg.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

        }

        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest]DataSourceRequest request)
        {
            // PurchaseOrderTypeName is the only entry in this list, which is handed with the Kendo
            // request to CreateOptionsFromRequest to build the argument for the service's GetList.
            var _gridSettings = new List<string>() { "PurchaseOrderTypeName" };

            var _GridResult = await this._service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, _gridSettings));

            var domainResult = _GridResult;

            // Only Data and Total are copied into the DataSourceResult that the Kendo grid reads.
            var result = new DataSourceResult()
            {
                Data = domainResult.Data,
                Total = domainResult.Total
            };

            return Json(result);
        }


        [HttpGet]
        public async Task<IActionResult> PurchaseOrderTypeGet(Guid Id)
        {
            try
            {
                // The record is loaded before membership. If Get returns null, the property reads
                // below throw, and the general catch returns 500.
                var domain = await _service.Get(Id);

                PurchaseOrderTypeViewModel viewDomain = new PurchaseOrderTypeViewModel();
                viewDomain.MemberShip = await this._serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.IFF, Vistas.PurchaseOrderTypeDetail);


                // Only the ID and the name are copied into the model the detail partial receives.
                viewDomain.Domain = new PurchaseOrderTypeModel()
                {
                    PurchaseOrderTypeID = domain.PurchaseOrderTypeID,
                    PurchaseOrderTypeName = domain.PurchaseOrderTypeName
                };

                return PartialView(viewDomain);
            }
            catch (FaultException<ExceptionDetail> exMsg)
            {

                return StatusCode(505, exMsg.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

        }



        [HttpPost]
        public async Task<IActionResult> PurchaseOrderTypePost([FromBody]PurchaseOrderTypeViewModel model)
        {
            try
            {
                // If model binding or validation fails, the action returns 400 with the ModelState
                // errors.
                if (ModelState.IsValid)
                {
                    // An empty GUID marks a new record. After the insert, the generated ID is
                    // written back, so the JSON reply carries the ID the client needs for later
                    // updates.
                    if (model.Domain.PurchaseOrderTypeID == Guid.Empty)
                    {
                        this.auditLog.SetValues(this.auditLog, Entity.PurchaseOrderType, Action.Insert, Fact.Exitoso, User.GetADUserEmail());
                        var domainNew = await _service.Add(auditLog, model.Domain);
                        model.Domain.PurchaseOrderTypeID = domainNew.PurchaseOrderTypeID;
                    }
                    else
                    {
                        // Any non-empty ID is treated as an existing record and sent to Update.
                        this.auditLog.SetValues(this.auditLog, Entity.PurchaseOrderType, Action.Update, Fact.Exitoso, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }

                    return Json(model);
                }
                else
                {
                    return BadRequest(ModelState);
                }

            }
            catch (FaultException<ExceptionDetail> exMsg)
            {

                return StatusCode(505, exMsg.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {

                // The delete call gets an object that carries only the ID. No other fields are
                // loaded or set.
                var domain = new PurchaseOrderType<Guid>()
                {
                    PurchaseOrderTypeID = Id
                };

                this.auditLog.SetValues(this.auditLog, Entity.PurchaseOrderType, Action.Delete, Fact.Exitoso, User.GetADUserEmail());

                await this._service.Delete(auditLog, domain);

                // On success the reply is the JSON string "Ok".
                return Json("Ok");
            }
            catch (FaultException<ExceptionDetail> exMsg)
            {

                return StatusCode(505, exMsg.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

        }



    }
}
