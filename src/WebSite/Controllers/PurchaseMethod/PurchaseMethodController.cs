/*
 * An MVC controller for purchase methods that serves a page view, a grid partial and an edit
 * partial, plus JSON endpoints for the grid list and for create, update and delete. Each
 * view-building action asks the role service for membership information for the current user's AD
 * role in the IFF module. Write actions go through the purchase method service and pass the shared
 * audit log field, after setting it to describe the operation. Service faults return status 505
 * with the message, and any other exception returns 500.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Data;
using WebSite.Models.Extender;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;
using Galsavel.Milefen.Core.Audit;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;

namespace WebSite.Controllers.PurchaseMethod
{
    public class PurchaseMethodController : BaseController
    {
        //Servicios
        IPurchaseMethodService _service;
        IDomainObjectRoleService _serviceMemberShip;

        //Objetos Globales
        GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// A single instance is created per controller. Each write action calls SetValues on it
        /// just before its service call, so it carries the entity, action and user email of that
        /// write. Read actions pass it without setting those values.
        /// </summary>
        AuditLog auditLog;
        AzureAdOptions azureAdOptions;

        public PurchaseMethodController(IPurchaseMethodService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            //Inicializar      
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            // This helper turns a Kendo grid request into the options object that the service's
            // GetList accepts.
            _GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if CompanyID is null or not in GUID format, so the controller
            // cannot be constructed without a valid company ID.
            auditLog = new AuditLog { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = App.Admin };
        }
        [HttpGet]
        public async System.Threading.Tasks.Task<IActionResult> PurchaseMethodGet(System.Guid Id)
        {
            try
            {
                PurchaseMethod<Guid> data = null;
                //Captura Informacion
                data = await _service.Get(Id);

                //Construye Vista
                PurchaseMethodViewModel model = new PurchaseMethodViewModel();

                // The PurchaseMethods_Edit key asks for the membership of the edit form. Index and
                // the grid partial use their own view keys.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.IFF, Vistas.PurchaseMethods_Edit, null);
                // If Get returns null, reading data.PurchaseMethodID throws, and the general catch
                // below turns that into a 500.
                model.Domain = new PurchaseMethodModel {PurchaseMethodID=data.PurchaseMethodID, PurchaseMethodName=data.PurchaseMethodName
                };

                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                // Only FaultException carrying ExceptionDetail lands here. Only its message is
                // sent, with status 505.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> PurchaseMethodPost([FromBody] PurchaseMethodViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // An empty GUID marks a new record, which goes to Add. Any other ID is treated
                    // as an existing record and goes to Update.
                    if (model.Domain.PurchaseMethodID == System.Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.PurchaseMethod, Galsavel.Milefen.Core.Audit.Action.Create, Fact.Data, User.GetADUserEmail());
                        PurchaseMethod<System.Guid> value = await _service.Add(auditLog, (PurchaseMethod<System.Guid>)model.Domain);
                        // The ID generated by Add is copied back into the model, so the JSON
                        // returned to the client includes it.
                        model.Domain.PurchaseMethodID = value.PurchaseMethodID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.PurchaseMethod, Galsavel.Milefen.Core.Audit.Action.Update, Fact.Data, User.GetADUserEmail());
                        await _service.Update(auditLog, (PurchaseMethod<System.Guid>)model.Domain);
                    }
                    return Json(model);
                }
                // When validation fails, the service is never called, and the response is 400 with
                // the ModelState errors.
                return BadRequest(ModelState);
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
        public async System.Threading.Tasks.Task<IActionResult> Index()
        {
            try
            {
                PurchaseMethodViewModel model = new PurchaseMethodViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.IFF, Vistas.PurchaseMethods, null);

                return View(model);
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

        public async System.Threading.Tasks.Task<IActionResult> GridPurchaseMethod()
        {
            try
            {
                PurchaseMethodViewModel model = new PurchaseMethodViewModel();

                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.IFF, Vistas.PurchaseMethods_Grid, null);                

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

        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            List<string> properties = new List<string>();
            // PurchaseMethodName is the only property name handed to CreateOptionsFromRequest
            // along with the request.
            properties.Add("PurchaseMethodName");

            // This action has no try/catch, so a failure here propagates to the pipeline instead
            // of becoming a 505 or 500 like in the other actions.
            var result = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, properties));

            // Data and Total are wrapped in a Kendo DataSourceResult so the grid gets the page
            // rows and the full count it needs for paging.
            DataSourceResult dr = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total                    
            };

            return Json(dr);
        }
        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> Delete(System.Guid Id)
        {
            try
            {
                // Only the ID is set on the domain object, since the delete is identified by it
                // alone.
                PurchaseMethod<Guid> domain = new PurchaseMethod<System.Guid>() { PurchaseMethodID = Id };

                auditLog.SetValues(auditLog, Entity.PurchaseMethod, Galsavel.Milefen.Core.Audit.Action.Delete, Fact.Data, User.GetADUserEmail());
                await _service.Delete(auditLog, domain);

                // On success, the response body is the JSON string "Ok".
                return Json("Ok");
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
    }
}
