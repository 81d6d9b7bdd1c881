/*
 * An ASP.NET Core MVC controller that manages contact types. It renders the main page, the grid
 * partial and the edit partial, and each one carries membership information for the signed-in
 * user's role and a specific view. Create, update, listing and delete work is passed to the
 * injected contact-type service. One AuditLog, built in the constructor from the configured
 * company ID, is shared by all actions, and each write action stamps it through SetValues just
 * before its service call. FaultException<ExceptionDetail> becomes status 505 with the fault
 * message, and other exceptions become status 500.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.Core;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.UI.Services;
using Galsavel.Milefen.Core.Domain.IFF;
using Kendo.Mvc.UI;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Models.Extender;
using Microsoft.AspNetCore.Authentication;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using System.ServiceModel;
using Microsoft.Extensions.Options;

namespace WebSite.Controllers.ContactType
{
    public class ContactTypeController : BaseController
    {
        private IContactTypeService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// SetValues changes this single instance in place, so it holds whatever the most recent
        /// write action set.
        /// </summary>
        private AuditLog auditLog;

        private readonly AzureAdOptions azureAdOptions;

        public ContactTypeController (IContactTypeService service, IDomainObjectRoleService serviceMemberShip,

            IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();
            this.azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if CompanyID is not a valid GUID, so the controller cannot be
            // built and no action runs.
            auditLog = new AuditLog { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = App.Web };
        }

        [HttpGet]
        public async Task<IActionResult> ContactTypeGet(System.Guid Id)
        {
            try
            {
                var obj = await _service.Get(Id);
                ContactTypeViewModel _ContactTypeViewModel = new ContactTypeViewModel();
                // Each action asks for membership with its own Vistas value; here it is
                // ContactTypeEdit.
                _ContactTypeViewModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.ContactsManagement, Vistas.ContactTypeEdit);
                // Only the ID and name are copied into a new model, so the view never receives the
                // service object itself.
                _ContactTypeViewModel.Domain = new ContactTypeModel()
                {
                    ContactTypeID = obj.ContactTypeID,
                    ContactTypeName = obj.ContactTypeName
                };
                return PartialView(_ContactTypeViewModel);
            }
            catch (FaultException<ExceptionDetail> faultException)
            {
                // The 505 code separates service faults from the 500 returned for any other
                // exception, and only the fault's message is sent.
                return StatusCode(505, faultException.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> ContactTypePost([FromBody] ContactTypeViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // An empty ID marks a new record. Add assigns the ID, which is then written
                    // back into the model so the client gets it in the JSON. Any other ID is
                    // updated in place.
                    if (model.Domain.ContactTypeID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.ContactType, Galsavel.Milefen.Core.Audit.Action.Create, Fact.None, User.GetADUserEmail());
                        var result = await _service.Add(auditLog, model.Domain);
                        model.Domain.ContactTypeID = result.ContactTypeID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.ContactType, Galsavel.Milefen.Core.Audit.Action.Update, Fact.None, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }
                    // The posted model is echoed back, and after a create it carries the new ID.
                    return Json(model);
                }
                else
                {
                    // On a validation failure the errors go back to the client, and neither the
                    // service nor the audit log is touched.
                    return BadRequest(ModelState);
                }
            }
            catch (FaultException<ExceptionDetail> faultException)
            {
                return StatusCode(505, faultException.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> Index()
        {
            try
            {
                var oModel = new ContactTypeViewModel();
                oModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.ContactsManagement, Vistas.ContactType);
                return View(oModel);
            }
            catch (FaultException<ExceptionDetail> faultException)
            {
                return StatusCode(505, faultException.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> GridContactType()
        {
            try
            {
                var oModel = new ContactTypeViewModel();
                oModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.ContactsManagement, Vistas.ContactTypeGrid);
                return PartialView(oModel);
            }
            catch (FaultException<ExceptionDetail> faultException)
            {
                return StatusCode(505, faultException.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            // ContactTypeName is passed as the ordering list to CreateOptionsFromRequest, together
            // with the grid's paging, sorting and filtering request.
            var _orderbylist = new List<string>();
            _orderbylist.Add("ContactTypeName");
            var options = _GridInfraestructure.CreateOptionsFromRequest(request, _orderbylist);
            // This action has no try/catch, so service exceptions pass on to the framework
            // pipeline.
            var result = await _service.GetList(options);
            // The Kendo grid reads DataSourceResult, and Total lets it page beyond the rows in
            // Data.
            var dsResult = new DataSourceResult { Data = result.Data, Total = result.Total };
            return Json(dsResult);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            // The entity handed to Delete carries only the ID.
            var domain = new ContactType<Guid> { ContactTypeID = Id };

            try
            {
                auditLog.SetValues(auditLog, Entity.ContactType, Galsavel.Milefen.Core.Audit.Action.Delete,Fact.None, User.GetADUserEmail());
                await _service.Delete(auditLog, domain);
            }
            catch (FaultException<ExceptionDetail> faultException)
            {
                return StatusCode(505, faultException.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

            // "Ok" is returned only when Delete finishes without throwing.
            return Json("Ok");
        }
    }
}
