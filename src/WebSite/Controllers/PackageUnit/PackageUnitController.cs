/*
 * Serves the package unit screens: a page, a grid partial and an edit-form partial, plus JSON
 * endpoints for grid data, saving and deleting. Each view action asks the membership service for
 * the current user's role information for its own view key and puts it on a new
 * PackageUnitViewModel. Writes go through IPackageUnitService and pass along the single AuditLog
 * held by the controller. Before each write, SetValues stamps that log with the entity, the action
 * and the user's email.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using WebSite.Models.Extender;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using System.ServiceModel;
using Kendo.Mvc.UI;
using Galsavel.Milefen.Core.Infrastructure;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Audit;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.PackageUnit
{
    public class PackageUnitController : BaseController
    {
        private IPackageUnitService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Built once in the constructor and reused by every action, so each write must call
        /// SetValues before using it.
        /// </summary>
        AuditLog auditLog;
        AzureAdOptions azureAdOptions;
        public PackageUnitController(IPackageUnitService service, IDomainObjectRoleService serviceMemberShip, Microsoft.Extensions.Options.IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            this._GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is not a GUID, so the controller
            // cannot be constructed with such a setting; App gets the enum's default value.
            auditLog = new AuditLog() { CompanyID = System.Guid.Parse(azureAdOptions.CompanyID), App = default(Galsavel.Milefen.Core.Audit.App) };
        }

        [HttpGet]
        public async Task<IActionResult> PackageUnitGet(Guid Id)
        {
            // A FaultException<ExceptionDetail> becomes status 505 with the fault message, and any
            // other exception becomes 500 with the exception object as the body. The same mapping
            // is used in every action except GetList.
            try
            {
                // If Get returns null, reading entity.PackageUnitID below throws, and the general
                // catch turns that into a 500.
                var entity = await _service.Get(Id);
                var model = new PackageUnitViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Killas, Vistas.PaquetesDeUnidades_Form, null);
                model.Domain = new PackageUnitModel()
                {
                    PackageUnitID = entity.PackageUnitID,
                    PackageUnitName = entity.PackageUnitName,
                };

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> OperationEx) { return StatusCode(505, OperationEx.Message); }
            catch (Exception ex) { return StatusCode(500, ex); }
        }

        [HttpPost]
        public async Task<IActionResult> PackageUnitPost([FromBody] PackageUnitViewModel model)
        {
            try
            {
                // A model that fails validation returns 400 with the ModelState errors, and the
                // service is not called.
                if (ModelState.IsValid)
                {
                    // An empty ID selects Add; any other ID selects Update of that record.
                    if (model.Domain.PackageUnitID == System.Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.PackageUnit, Action.Create, Fact.None, User.GetADUserEmail());
                        var entity = await _service.Add(auditLog, model.Domain);
                        // Copying the stored ID back into the returned model means a later post of
                        // the same model takes the Update branch.
                        model.Domain.PackageUnitID = entity.PackageUnitID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.PackageUnit, Action.Update, Fact.None, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }
                    return Json(model);
                }
                else { return BadRequest(ModelState); }
            }
            catch (FaultException<ExceptionDetail> OperationEx) { return StatusCode(505, OperationEx.Message); }
            catch (Exception ex) { return StatusCode(500, ex); }
        }

        public async Task<IActionResult> Index()
        {
            try
            {
                var model = new PackageUnitViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Killas, Vistas.PaquetesDeUnidades, null);
                return View(model);
            }
            catch (FaultException<ExceptionDetail> OperationEx) { return StatusCode(505, OperationEx.Message); }
            catch (Exception ex) { return StatusCode(500, ex); }
        }

        public async Task<IActionResult> GridPackageUnit()
        {
            try
            {
                var model = new PackageUnitViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Killas, Vistas.PaquetesDeUnidades_Grid, null);
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> OperationEx) { return StatusCode(505, OperationEx.Message); }
            catch (Exception ex) { return StatusCode(500, ex); }
        }

        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            var _fields = new List<string>() { "PackageUnitName" };
            // The request's paging, sorting and filtering, together with the field list, become
            // the service's query options. There is no try here, so any exception reaches the
            // framework's own handling.
            GridResult<PackageUnit<System.Guid>> response = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, _fields));
            // Repacks the service's data and total into the DataSourceResult shape that the Kendo
            // grid reads.
            var result = new DataSourceResult
            {
                Data = response.Data,
                Total = response.Total
            };
            return Json(result);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            // Only the ID is set on this entity, and that is all Delete is given to find the
            // record.
            var entity = new PackageUnit<Guid>();
            entity.PackageUnitID = Id;
            try
            {
                auditLog.SetValues(auditLog, Entity.PackageUnit, Action.Delete, Fact.None, User.GetADUserEmail());
                await _service.Delete(auditLog, entity);
                // Success is signalled by the JSON string "Ok".
                return Json("Ok");
            }
            catch (FaultException<ExceptionDetail> OperationEx) { return StatusCode(505, OperationEx.Message); }
            catch (Exception ex) { return StatusCode(500, ex); }
        }
    }
}
