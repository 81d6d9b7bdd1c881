/*
 * ASP.NET Core MVC controller for company type records. It serves the list page, a grid partial
 * and an edit popup, a Kendo grid data endpoint, a save endpoint and a delete endpoint, all backed
 * by the company type service. Each view action first asks the membership service for information
 * tied to the current user's AD role and one view key, then puts it in the view model. Save and
 * delete first stamp the controller's shared audit log with entity, action and user email, then
 * pass it to the service.
 */
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;
using WebSite.Models.Extender;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.UI.WebAdmin.Controllers;

namespace WebSite.Controllers.CompanyType
{
    public class CompanyTypeController : BaseController
    {
        private ICompanyTypeServices _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Built once per controller instance. SetValues changes this object in place, so each
        /// write action must set it before its service call.
        /// </summary>
        private readonly AuditLog auditLog;
        private readonly AzureAdOptions azureAdOptions;

        public CompanyTypeController(ICompanyTypeServices service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();

            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is not a valid GUID, so the controller
            // cannot be constructed.
            auditLog = new AuditLog { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = App.UI };
        }

        [HttpGet]
        public async Task<IActionResult> CompanyTypeGet(Guid Id)
        {
            try
            {
                // Only the ID and name are copied from the loaded entity into the popup model, and
                // the membership key is specific to the popup view.
                CompanyType<Guid> domain = await _service.Get(Id);
                CompanyTypeViewModel resultado = new CompanyTypeViewModel
                {
                    MemberShip = await _serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Modulos.Administracion, Vistas.CompanysListBuilderCompanyTypePopup),
                    Domain = new CompanyTypeModel
                    {
                        CompanyTypeID = domain.CompanyTypeID,
                        CompanyTypeName = domain.CompanyTypeName
                    }
                };

                return PartialView(resultado);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                // WCF fault exceptions are answered with status 505 and only the message text. Any
                // other exception gets 500 with the exception object as the body. The specific
                // catch must come before the general one, or C# rejects it.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> CompanyTypePost([FromBody] CompanyTypeViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // An empty ID marks a new record. Add returns the stored entity, and its ID is
                    // copied back so the JSON reply carries it and a later post from the client
                    // becomes an Update.
                    if (model.Domain.CompanyTypeID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.CompanyType, Galsavel.Milefen.Core.Audit.Action.New, Galsavel.Milefen.Core.Audit.Fact.None, this.User.GetADUserEmail());
                        var resultado = await _service.Add(auditLog, model.Domain);
                        model.Domain.CompanyTypeID = resultado.CompanyTypeID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.CompanyType, Galsavel.Milefen.Core.Audit.Action.Edit, Galsavel.Milefen.Core.Audit.Fact.None, this.User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }
                    // The model is echoed back as JSON after either branch, so the client sees the
                    // final ID.
                    return Json(model);
                }
                else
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

        public async Task<IActionResult> Index()
        {
            try
            {
                CompanyTypeViewModel model = new CompanyTypeViewModel();
                // Loads membership for the list builder view and returns the full page, not a
                // partial.
                model.MemberShip = await _serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Modulos.Administracion, Vistas.CompanysListBuilder);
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

        public async Task<IActionResult> GridCompanyType()
        {
            try
            {
                CompanyTypeViewModel model = new CompanyTypeViewModel();
                // Same pattern as Index, but with the grid view key, and it returns a partial.
                model.MemberShip = await _serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Modulos.Administracion, Vistas.CompanysGridBuilderCompanyType);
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
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            // Only CompanyTypeName is passed as a column, together with the Kendo request, when
            // building the service's query options.
            var cols = new List<String>();
            cols.Add("CompanyTypeName");

            var dataresult = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, cols));
            // The service result is rewrapped as a Kendo DataSourceResult with Data and Total, the
            // shape the grid reads for paging. This action has no try/catch, so errors go to the
            // pipeline.
            var resultado = new DataSourceResult() { Data = dataresult.Data, Total = dataresult.Total };
            return Json(resultado);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            // Only the ID is set. The service receives no other field for the delete.
            var model = new CompanyType<Guid>
            {
                CompanyTypeID = Id,
            };
            try
            {
                auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.CompanyType, Galsavel.Milefen.Core.Audit.Action.Delete, Galsavel.Milefen.Core.Audit.Fact.None, this.User.GetADUserEmail());
                await _service.Delete(auditLog, model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
            // Reached only when Delete completes without an exception. Failures return early from
            // the catch blocks.
            return Json("Ok");
        }
    }
}
