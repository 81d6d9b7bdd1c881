/*
 * Serves the admin screens for rehabilitate reasons: listing, viewing, creating, updating and
 * deleting them through the injected reason service. Each page-rendering action first asks the
 * role service for the current Azure AD user role's permissions on a given view and puts them in
 * the view model. A single AuditLog built in the constructor is shared by every action; write
 * actions overwrite its entity, action and user email just before calling the service. Service
 * faults of type FaultException<ExceptionDetail> become status 505 with the fault message, and any
 * other exception becomes status 500.
 */
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Galsavel.Milefen.UI.WebAdmin.Controllers.RehabilitateReason
{
    public class RehabilitateReasonController : Controller
    {
        private IRehabilitateReasonService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Mutable audit context reused across calls on this controller instance; SetValues changes
        /// it in place, so whatever values were set last travel with the next service call.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;

        public RehabilitateReasonController(
                IRehabilitateReasonService service,
                IDomainObjectRoleService serviceMemberShip,
                IOptions<AzureAdOptions> _AzureAdOptions
        )
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            // Used only by GetList to turn Kendo grid requests into the service's list options.
            _GridInfraestructure = new GridInfraestructure();

            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws when the configured CompanyID is null or not a GUID, which makes
            // constructing the controller itself fail.
            auditLog = new AuditLog()
            {
                CompanyID = System.Guid.Parse(azureAdOptions.CompanyID),
                App = App.WebUI
            };
        }

        #region "REHABILITATE REASON View"

        public async Task<IActionResult> Index()
        {
            try
            {
                WebSite.Models.Extender.RehabilitateReasonViewModel model = new WebSite.Models.Extender.RehabilitateReasonViewModel();
                // The final null argument is passed through as is; the returned permission data
                // lets the view decide what the user may do on the index page.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog,
                                                                this.User.GetADUserRole(),
                                                                Modulos.RehabilitateReason,
                                                                Vistas.vw_RehabilitateReason_View_Index,
                                                                null);
                return View(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // Fault messages are sent with 505 so the client can tell service faults apart
                // from the generic 500 below.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                // The exception object itself, not just its message, becomes the response body.
                return StatusCode(500, ex);
            }
        }
        public async Task<IActionResult> GridRehabilitateReason()
        {
            try
            {
                WebSite.Models.Extender.RehabilitateReasonViewModel model = new WebSite.Models.Extender.RehabilitateReasonViewModel();
                // Same permission lookup as Index, but for the read view that hosts the grid
                // partial.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog,
                                                                this.User.GetADUserRole(),
                                                                Modulos.RehabilitateReason,
                                                                Vistas.vw_RehabilitateReason_View_Read,
                                                                null);
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            // The property list is passed with the grid request to CreateOptionsFromRequest; this
            // action has no try/catch, so service errors reach the framework unhandled.
            List<string> includeProperties = new List<string>();
            includeProperties.Add("RehabilitateReasonName");
            var serviceResult = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, includeProperties));
            // Total is copied alongside Data so the Kendo grid can show the full count and page
            // correctly.
            var result = new DataSourceResult()
            {
                Data = serviceResult.Data,
                Total = serviceResult.Total
            };
            return Json(result);
        }

        #endregion

        #region "REHABILITATE REASON VIEW MODAL"

        [HttpGet]
        public async Task<IActionResult> RehabilitateReasonGet(Guid Id)
        {
            try
            {
                // The record is fetched before the permission lookup; a null result would throw
                // when its fields are read below and end up as a 500.
                RehabilitateReason<Guid> serviceResult = await _service.Get(Id);
                WebSite.Models.Extender.RehabilitateReasonViewModel model = new WebSite.Models.Extender.RehabilitateReasonViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog,
                                                                this.User.GetADUserRole(),
                                                                Modulos.RehabilitateReason,
                                                                Vistas.vw_RehabilitateReason_View_View,
                                                                null);
                // Only the ID and name are copied into the view model.
                model.Domain = new WebSite.Models.Extender.RehabilitateReasonModel
                {
                    RehabilitateReasonID = serviceResult.RehabilitateReasonID,
                    RehabilitateReasonName = serviceResult.RehabilitateReasonName,

                };
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
        [HttpPost]
        public async Task<IActionResult> RehabilitateReasonPost([FromBody]WebSite.Models.Extender.RehabilitateReasonViewModel model)
        {
            try
            {
                // Invalid input returns 400 with the model-state errors, and the service is not
                // called.
                if (ModelState.IsValid)
                {
                    // An empty GUID marks a new record: an ID of all zeros goes to Add, any other
                    // ID goes to Update.
                    if (model.Domain.RehabilitateReasonID == Guid.Empty)
                    {
                        // SetValues must run before Add so the shared audit log carries Create and
                        // the caller's email.
                        auditLog.SetValues(auditLog,
                                Entity.GENv3_RehabilitateReason,
                                Galsavel.Milefen.Core.Audit.Action.Create,
                                Galsavel.Milefen.Core.Audit.Fact.ItsOk,
                                User.GetADUserEmail());
                        RehabilitateReason<Guid> serviceResult = await _service.Add(auditLog, model.Domain);
                        // The generated ID is written back so the returned JSON holds it; a later
                        // post of the same model then takes the Update branch.
                        model.Domain.RehabilitateReasonID = serviceResult.RehabilitateReasonID;
                    }
                    else
                    {
                        // Same shared audit log, this time stamped with Update before the service
                        // call.
                        auditLog.SetValues(auditLog,
                            Entity.GENv3_RehabilitateReason,
                            Galsavel.Milefen.Core.Audit.Action.Update,
                            Galsavel.Milefen.Core.Audit.Fact.ItsOk,
                            User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }

                    // The posted model is echoed back, including any ID assigned by Add.
                    return Json(model);
                }
                else
                {
                    return BadRequest(ModelState);
                }
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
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
                // Only the ID is set; the service receives just the key of the record to delete.
                RehabilitateReason<Guid> model = new RehabilitateReason<Guid>() { RehabilitateReasonID=Id};
                auditLog.SetValues(auditLog,
                                Entity.GENv3_RehabilitateReason,
                                Galsavel.Milefen.Core.Audit.Action.Delete,
                                Galsavel.Milefen.Core.Audit.Fact.ItsOk,
                                User.GetADUserEmail());
                await _service.Delete(auditLog, model);
                // On success the body is the JSON string "Ok".
                return Json("Ok");
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        #endregion
    }
}
