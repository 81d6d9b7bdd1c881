/*
 * Serves the logistic company screens and their data calls in this MVC site. Index and
 * GridLogisticCompany render views carrying the user's membership information for a screen.
 * LogisticCompanyGet loads one record into a partial view, LogisticCompanyPost inserts or updates
 * one, Delete removes one by ID, and GetList feeds a Kendo grid. Every action uses the single
 * auditLog built in the constructor, and the write actions fill it through SetValues before
 * calling the service. Inside try blocks, WCF faults become status 505 with the fault message and
 * any other exception becomes status 500.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Galsavel.Milefen.UI.Services.Contracts;
using Microsoft.AspNetCore.Authentication.Cookies;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.UI.WebAdmin.Models;
using Kendo.Mvc.UI;
using Kendo.Mvc.Extensions;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Audit;
using Core = Galsavel.Milefen.Core;
using WebSite.Models.Extender;
using Galsavel.Milefen.Core.Domain.IFF;

namespace WebSite.Controllers.LogisticCompany
{
    public class LogisticCompanyController : BaseController
    {
        private ILogisticCompanyService _service { get; set; }
        private IDomainObjectRoleService _serviceMemberShip { get; set; }
        private GridInfraestructure _GridInfraestructure { get; set; }

        /// <summary>
        /// Created once per controller instance with the configured company ID and the Web app
        /// marker. SetValues then stamps the entity, action and user email on it before each write.
        /// </summary>
        private AuditLog auditLog { get; set; }
        private AzureAdOptions azureAdOptions { get; set; }


        public LogisticCompanyController(ILogisticCompanyService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            this._service = service;
            this._serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is not a GUID, so the controller
            // cannot be constructed and no action runs.
            auditLog = new AuditLog { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = Core.Audit.App.Web };
        }

        /// <summary>
        /// The membership lookup uses the LogisticCompany_View screen. The five record fields are
        /// copied by hand into a LogisticCompanyModel, so a new field must be added here too.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> LogisticCompanyGet(Guid Id)
        {

            try
            {
                var table = await _service.Get(Id);
                var role = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Galsavel.Milefen.Core.Data.Modulos.TMS, Galsavel.Milefen.Core.Data.Vistas.LogisticCompany_View, null);
                // If Get returns null, reading table's properties throws, and the general catch
                // turns that into a 500 response.
                var viewModel = new LogisticCompanyViewModel { MemberShip = role, Domain = new LogisticCompanyModel { LogisticCompanyID = table.LogisticCompanyID, LogisticCompanyName = table.LogisticCompanyName, LogisticCompanyPhone = table.LogisticCompanyPhone, LogisticCompanyEmail = table.LogisticCompanyEmail, LogisticCompanyTrackingURI= table.LogisticCompanyTrackingURI } };
                return PartialView(viewModel);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fault)
            {
                // This catch must stay above the general one, because FaultException derives from
                // Exception and C# rejects a catch that the earlier one would make unreachable.
                return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, fault.Message);
            }
            catch (Exception ex)
            {
                // The exception object itself is passed as the response value, not only its
                // message.
                return StatusCode((int)HttpStatusCode.InternalServerError, ex);
            }
        }

        /// <summary>
        /// Returns the saved model as JSON on success, or a 400 listing the ModelState errors when
        /// validation fails.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> LogisticCompanyPost([FromBody]LogisticCompanyViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // An empty GUID marks a new record. For example, a client posting
                    // 00000000-0000-0000-0000-000000000000 gets an insert. Any other ID is treated
                    // as an update of that record.
                    if (model.Domain.LogisticCompanyID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.LogisticCompany, Core.Audit.Action.Insert, Fact.Unknow, User.GetADUserEmail());
                        var newLogisticCompany = await _service.Add(auditLog, model.Domain);
                        // Copies the ID the service assigned back into the model, so the JSON
                        // reply gives the client the key of the new record.
                        model.Domain.LogisticCompanyID = newLogisticCompany.LogisticCompanyID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.LogisticCompany, Core.Audit.Action.Edit, Fact.Unknow, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }
                    return Json(model);
                }
                else
                {
                    return BadRequest(ModelState);
                }
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fault)
            {
                return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, fault.Message);
            }
            catch (Exception ex)
            {
                return StatusCode((int)HttpStatusCode.InternalServerError, ex);
            }
        }

        /// <summary>
        /// Renders the full list page with membership information for the LogisticCompany_List
        /// screen. No records are loaded here.
        /// </summary>
        public async Task<IActionResult> Index()
        {
            try
            {
                LogisticCompanyViewModel viewModel = new LogisticCompanyViewModel();
                var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Galsavel.Milefen.Core.Data.Modulos.TMS, Galsavel.Milefen.Core.Data.Vistas.LogisticCompany_List, null);
                viewModel.MemberShip = memberShip;
                return View(viewModel);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fault)
            {
                return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, fault.Message);
            }
            catch (Exception ex)
            {
                return StatusCode((int)HttpStatusCode.InternalServerError, ex);
            }
        }

        /// <summary>
        /// Renders the grid partial with membership information for the LogisticCompany_GridList
        /// screen.
        /// </summary>
        public async Task<IActionResult> GridLogisticCompany()
        {
            try
            {
                LogisticCompanyViewModel viewModel = new LogisticCompanyViewModel();
                var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Galsavel.Milefen.Core.Data.Modulos.TMS, Galsavel.Milefen.Core.Data.Vistas.LogisticCompany_GridList, null);
                viewModel.MemberShip = memberShip;
                return PartialView(viewModel);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fault)
            {
                return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, fault.Message);
            }
            catch (Exception ex)
            {
                return StatusCode((int)HttpStatusCode.InternalServerError, ex);
            }
        }

        /// <summary>
        /// This action has no try/catch, so a service failure is not mapped to 505 or 500 as in the
        /// other actions.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            // Names the four grid columns, which are passed together with the Kendo paging,
            // sorting and filtering request to build the service query options.
            List<string> Fields = new List<string>();
            Fields.Add("LogisticCompanyName");
            Fields.Add("LogisticCompanyPhone");
            Fields.Add("LogisticCompanyEmail");
            Fields.Add("LogisticCompanyTrackingURI");

            var options = _GridInfraestructure.CreateOptionsFromRequest(request, Fields);

            var result = await _service.GetList(options);

            // Only the page of rows and the total count are sent to the grid.
            var datasourceResult = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total
            };
            return Json(datasourceResult);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {

            try
            {
                // The delete call gets a domain object that carries only the ID. The audit values
                // are set just before the call.
                var domain = new Galsavel.Milefen.Core.Domain.IFF.LogisticCompany<Guid>
                {
                    LogisticCompanyID = Id
                };
                auditLog.SetValues(auditLog, Entity.LogisticCompany, Core.Audit.Action.Delete, Fact.Unknow, User.GetADUserEmail());
                await _service.Delete(auditLog, domain);
                // Replies with the JSON string "Ok" on success.
                return Json("Ok");
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fault)
            {
                return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, fault.Message);
            }
            catch (Exception ex)
            {
                return StatusCode((int)HttpStatusCode.InternalServerError, ex);
            }
        }

    }
}
