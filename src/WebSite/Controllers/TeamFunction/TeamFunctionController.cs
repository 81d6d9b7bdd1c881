/*
 * ASP.NET Core MVC controller for team functions that renders the page, grid and edit views and
 * serves the grid's data, delete and save endpoints over injected services. The view actions ask
 * the membership service for the current user's information for a given module and view, and pass
 * it to the view in a TeamFunctionViewModel. Delete and save set entity, action and user email on
 * the controller's AuditLog and then pass it to the service. Service faults of type
 * FaultException<ExceptionDetail> become status 505 with their message, and other exceptions
 * become status 500.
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
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Security.Claims;
using System.Threading.Tasks;
using WebSite.Models.Extender;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.TeamFunction
{
    public class TeamFunctionController : BaseController
    {
        #region Variables
        private readonly ITeamFunctionService _service;
        private readonly IDomainObjectRoleService _serviceMemberShip;
        
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Created once in the constructor with the company ID. Each write action overwrites its
        /// values through SetValues before handing it to the service, while the read actions pass
        /// it as last set.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;
        #endregion

        #region Constructor
        public TeamFunctionController(ITeamFunctionService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions) :
         base()
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is null or not a GUID, so the
            // controller cannot be constructed without a valid value.
            auditLog = new AuditLog { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = App.Web };
        }
        #endregion

        #region Actions
        public async Task<IActionResult> Index()
        {
            try
            {
                TeamFunctionViewModel model = new TeamFunctionViewModel
                {
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Organizacion, Vistas.TeamFunction)
                };
                return View(model);
            }
            catch (FaultException<ExceptionDetail> faultEx)
            {
                // Only the fault message goes back to the caller, under status 505 rather than
                // 500.
                return StatusCode(505,faultEx.Message);
            }
            catch (Exception ex)
            {
                // Unlike the fault branch, the exception object itself is passed as the response
                // value.
                return StatusCode(500, ex);
            }
        }

        [HttpGet]
        public async Task<IActionResult> TeamFunctionGet(Guid Id)
        {
            try
            {
                // If this returns null, the property reads below throw and the general catch
                // answers 500.
                TeamFunction<Guid> domain = await _service.Get(Id);
                TeamFunctionViewModel model = new TeamFunctionViewModel
                {
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Organizacion, Vistas.TeamFunction),
                    Domain = new TeamFunctionModel
                    {
                        TeamFunctionID = domain.TeamFunctionID,
                        TeamFunctionName = domain.TeamFunctionName,
                    }
                };
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> faultEx)
            {
                return StatusCode(505,faultEx.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Same pattern as Index, but membership is requested for the grid's view key,
        /// TeamFunctionGrid, and a partial view is returned.
        /// </summary>
        public async Task<IActionResult> GridTeamFunction()
        {
            try
            {
                TeamFunctionViewModel model = new TeamFunctionViewModel
                {
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Organizacion, Vistas.TeamFunctionGrid)
                };
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> faultEx)
            {
                return StatusCode(505,faultEx.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// No try/catch here, so service or paging errors are not turned into the 505/500 responses
        /// the other actions give.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest]DataSourceRequest request)
        {
            // TeamFunctionName is the only column listed, and the list goes to
            // CreateOptionsFromRequest together with the Kendo request.
            List<string> AllowColumns = new List<string>();
            AllowColumns.Add("TeamFunctionName");
            var data = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, AllowColumns));
            // Kendo grids page using Data for the current rows and Total for the full count across
            // all pages.
            DataSourceResult result = new DataSourceResult()
            {
                Data = data.Data,
                Total = data.Total
            };
            return Json(result);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // Only the key is filled in, because the service call needs nothing else to
                // identify the row.
                TeamFunction<Guid> domain = new TeamFunction<Guid>
                {
                    TeamFunctionID = Id
                };
                // Stamping happens before the call, so the log describes this delete even if the
                // service then fails.
                auditLog.SetValues(auditLog, Entity.MST_TeamFunction, Action.Delete, (Fact)0, User.GetADUserEmail());
                await _service.Delete(auditLog, domain);
                return Json("Ok");
            }
            catch (FaultException<ExceptionDetail> faultEx)
            {
                return StatusCode(505,faultEx.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> TeamFunctionPost([FromBody] TeamFunctionViewModel model)
        {
            try
            {
                // An invalid model returns 400 with the ModelState errors, and no audit values are
                // set.
                if (ModelState.IsValid)
                {
                    // An empty GUID marks a new record and any other ID is an update. For example,
                    // a post with ID 00000000-0000-0000-0000-000000000000 takes the Add path. A
                    // missing Domain throws here and is answered with 500.
                    if (model.Domain.TeamFunctionID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.MST_TeamFunction, Action.Insert, (Fact)0, User.GetADUserEmail());
                        TeamFunction<Guid> teamFunction = await _service.Add(auditLog, model.Domain);
                        // The ID from the service is copied back so the echoed JSON gives the
                        // client the new key for later edits.
                        model.Domain.TeamFunctionID = teamFunction.TeamFunctionID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.MST_TeamFunction, Action.Update, (Fact)0, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }
                    // On update this returns the posted model unchanged. On insert it returns the
                    // model with the new ID.
                    return Json(model);
                }
                else
                {
                    return BadRequest(ModelState);
                }
            }
            catch (FaultException<ExceptionDetail> faultEx)
            {
                return StatusCode(505,faultEx.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
        #endregion
    }
}
