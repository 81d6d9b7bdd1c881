/*
 * Handles the admin screens for risk levels. Index and GridRiskLevel render views carrying the
 * user's membership information. RiskLevelGet loads one record into a partial view for editing.
 * GetList feeds the Kendo grid, RiskLevelPost adds or updates a record, and Delete removes one.
 * The write actions first stamp the single shared auditLog with an entity, an action and the
 * user's email, then hand it to the service. Fault exceptions become status 505 with their
 * message, and other exceptions become 500. GetList is the exception, since it catches nothing.
 */
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ServiceModel;
using System.Threading.Tasks;
using WebSite.Models.Extender;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Audit;

namespace WebSite.Controllers.RiskLevel
{
    public class RiskLevelController : BaseController
    {
        private IRiskLevelService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Created once per controller instance and mutated by SetValues before each write, so it
        /// carries the company and app set in the constructor.
        /// </summary>
        private Galsavel.Milefen.Core.Audit.AuditLog auditLog;
        private AzureAdOptions azureAdOptions;

        public RiskLevelController(
            IRiskLevelService service,
            IDomainObjectRoleService serviceMemberShip,
            IOptions<AzureAdOptions> _AzureAdOptions)
        {
            this._service = service;
            this._serviceMemberShip = serviceMemberShip;
            this._GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if CompanyID in the Azure AD options is null or not a valid GUID,
            // so the controller cannot be constructed with bad configuration.
            auditLog = new Galsavel.Milefen.Core.Audit.AuditLog()
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = Galsavel.Milefen.Core.Audit.App.WEB
            };
        }
        public async Task<IActionResult> Index()
        {
            try
            {
                var model = new RiskLevelViewModel();

                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.RNF, Vistas.RiskLevel, null);
                return View(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // Only faults of type FaultException<ExceptionDetail> take this path, and only the
                // message text is returned.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                // The exception object itself is the response value, unlike the 505 branch, which
                // sends only the message.
                return StatusCode(500, ex);
            }
        }
        [HttpGet]
        public async Task<IActionResult> RiskLevelGet(Guid Id)
        {
            try
            {
                // If Get returns null, reading its fields below throws and the general catch
                // answers 500.
                var item = await _service.Get(Id);
                var model = new RiskLevelViewModel();
                // Looks up membership for the RiskLevel_Add view, so the edit form gets the same
                // membership as the add form.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.RNF, Vistas.RiskLevel_Add, null);

                // Only the ID, name and index are copied into the form model.
                model.Domain = new RiskLevelModel()
                {
                    RiskLevelID = item.RiskLevelID,
                    RiskLevelName = item.RiskLevelName,
                    RiskLevelIndex = item.RiskLevelIndex,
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
        public async Task<IActionResult> GridRiskLevel()
        {
            try
            {
                var model = new RiskLevelViewModel();

                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.RNF, Vistas.RiskLevel_Grid, null);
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
            // These column names go with the grid request to CreateOptionsFromRequest when the
            // service's list options are built.
            var fields = new List<string>();
            fields.Add("RiskLevelName");
            fields.Add("RiskLevelIndex");
            var result = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, fields));

            // Data and Total are wrapped in the shape the Kendo grid reads for rows and paging.
            var data = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total
            };
            return Json(data);
        }
        [HttpPost]
        public async Task<IActionResult> RiskLevelPost([FromBody] RiskLevelViewModel model)
        {
            try
            {
                // Invalid input returns 400 with the ModelState errors and touches neither the
                // service nor the audit log.
                if (ModelState.IsValid)
                {
                    // An empty ID marks a new record. For example, an ID of
                    // 00000000-0000-0000-0000-000000000000 goes to Add, and any other value goes
                    // to Update.
                    if (model.Domain.RiskLevelID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.RiskLevel, Galsavel.Milefen.Core.Audit.Action.NEW, Fact.MILEFEN_AUTORIZATION, User.GetADUserEmail());
                        var item = await _service.Add(auditLog, model.Domain);
                        // The new ID is copied back so the returned model identifies the stored
                        // record, and a later save from it takes the Update path.
                        model.Domain.RiskLevelID = item.RiskLevelID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.RiskLevel, Galsavel.Milefen.Core.Audit.Action.EDIT, Fact.MILEFEN_AUTORIZATION, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }

                    return Json(model);
                }
                else
                    return BadRequest(ModelState);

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
                var submodel = new Galsavel.Milefen.Core.Domain.IFF.RiskLevel<Guid>()
                {
                    RiskLevelID = Id
                };
                // The deletion is audited with Action.CHANGE, the same shared log that the add and
                // edit paths use.
                auditLog.SetValues(auditLog, Entity.RiskLevel, Galsavel.Milefen.Core.Audit.Action.CHANGE, Fact.MILEFEN_AUTORIZATION, User.GetADUserEmail());
                await _service.Delete(auditLog, submodel);
                // A literal "Ok" string is returned as JSON on success.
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
    }
}
