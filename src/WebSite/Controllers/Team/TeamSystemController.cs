/*
 * An MVC controller for the team screens and their member sub-tab. Read actions build a
 * TeamViewModel or TeamMemberViewModel and return a view or partial. Write actions call
 * ITeamService or ITeamMemberService with one AuditLog object. That object is created in the
 * constructor, and SetValues stamps it with entity, action and user email before each Add, Update
 * or Delete. Kendo grid reads go through GetList or GetListParent and return DataSourceResult
 * JSON. Most actions map FaultException<ExceptionDetail> to status 505 with its message and any
 * other exception to 500.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using WebSite.Models.Extender;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Data;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using System.ServiceModel;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;
using Galsavel.Milefen.Core.Audit;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.Team
{
    /// <summary>
    /// Each view-returning action fills MemberShip from IDomainObjectRoleService with the caller's
    /// AD role, the milefenpersonal module and a view key, so every screen gets the result for its
    /// own Vistas entry.
    /// </summary>
    public class TeamSystemController : BaseController
    {                
        /// <summary>
        /// Service for team records; used for Get, Add, Update, Delete and GetList.
        /// </summary>
        private ITeamService _service;
        /// <summary>
        /// Service for team member records, including the per-team listing through GetListParent.
        /// </summary>
        private ITeamMemberService _serviceMember;
        /// <summary>
        /// Called only through GetInformation to fill each view model's MemberShip.
        /// </summary>
        private IDomainObjectRoleService _serviceMemberShip;

        /// <summary>
        /// Turns a Kendo DataSourceRequest into the options object that _service.GetList takes;
        /// used only by ReadViewTeam.
        /// </summary>
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// One AuditLog passed as the first argument to every service call in this controller;
        /// write actions call SetValues on it first, so it carries the entity, action and user of
        /// the latest write.
        /// </summary>
        private AuditLog auditLog = null;

        private readonly AzureAdOptions azureAdOptions;

        /// <summary>
        /// All dependencies come from the container; AzureAdOptions is read once here from
        /// IOptions.
        /// </summary>
        public TeamSystemController(ITeamService service, ITeamMemberService servicemember, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMember = servicemember;
            _serviceMemberShip = serviceMemberShip;

            // Created directly rather than injected, so each controller instance has its own
            // helper.
            _GridInfraestructure = new GridInfraestructure();

            azureAdOptions = _AzureAdOptions.Value;

            // Guid.Parse throws FormatException if the configured CompanyID is not a valid GUID
            // string, and the controller can then not be constructed.
            auditLog = new AuditLog { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = App.WebAdmin };
        }
        

        ///#################################################
        ///--> Métodos <--///
        ///#################################################
        [HttpGet]
        public async Task<IActionResult> ViewTeam(Guid Id)
        {
            try
            {
                WebSite.Models.Extender.TeamViewModel modelgrid = new WebSite.Models.Extender.TeamViewModel();
                modelgrid.Identifier = Id;                
                // The view key differs per action (viewTeam here, team for Index, the subTab keys
                // below), so each screen gets its own entry.
                modelgrid.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.milefenpersonal, Vistas.milefenpersonal_team_viewTeam, null);
                return View(modelgrid);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // Fault exceptions return only the fault message, with status 505; the same
                // mapping is used in most actions below.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other exception returns status 500 with the exception object as the body.
                return StatusCode(500, ex);
            }              
        }

        [HttpGet]
        public async Task<IActionResult> Index(Guid Id)
        {
            try
            {
                WebSite.Models.Extender.TeamViewModel modelgrid = new WebSite.Models.Extender.TeamViewModel();
                modelgrid.Identifier = Id;

                modelgrid.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.milefenpersonal, Vistas.milefenpersonal_team, null);

                return View(modelgrid);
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

        public IActionResult Index()
        {
            return View();
        }

        public IActionResult GridTeam()
        {
            return PartialView();
        }

        /// <summary>
        /// Both values come from the route path, for example TeamSystem/TeamRegister/{guid}/true.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> TeamRegister(Guid Id, bool Visible)
        {

            try
            {
                WebSite.Models.Extender.TeamViewModel modelgrid = new WebSite.Models.Extender.TeamViewModel();
                modelgrid.Identifier = Id;
                // Passes the route flag through to the partial as SubTabVisible.
                modelgrid.SubTabVisible = Visible;

                // Loads the stored team so the form can show its current name and state.
                var outobject = await _service.Get(auditLog, Id);

                modelgrid.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.milefenpersonal, Vistas.milefenpersonal_team_subTabTeam, null);

                // Only TeamID, TeamName and TeamState are copied from the service object into the
                // form model.
                modelgrid.Domain = new TeamModel
                {
                    TeamID = outobject.TeamID,
                    TeamName = outobject.TeamName,
                    TeamState = outobject.TeamState,
                };

                return PartialView(modelgrid);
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

        //Toma
        [HttpGet]
        public async Task<IActionResult> TeamGet(Guid Id)
        {
            // No try/catch here, so a failing Get is not mapped to 505 or 500 by this action.
            var outobject = await _service.Get(auditLog, Id);

            TeamModel domain = new TeamModel
            {
                TeamID = outobject.TeamID,
                TeamName = outobject.TeamName,                
                TeamState = outobject.TeamState,
            };

            return PartialView(new TeamViewModel { Domain = domain });
        }

        //Guardar
        [HttpPost]
        public async Task<IActionResult> TeamPost([FromBody] TeamViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // An empty TeamID means the team is new; any other value updates the existing
                    // team with that ID.
                    if (model.Domain.TeamID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.Team, Action.Insert, Galsavel.Milefen.Core.Audit.Fact.General, User.GetADUserEmail());
                        var output = await _service.Add(auditLog, model.Domain);
                        // The ID assigned by the service is written back, so the JSON reply lets
                        // the client switch the form from insert to update.
                        model.Domain.TeamID = output.TeamID;

                        // Identifier gets the same new ID; on update it is left as the client sent
                        // it.
                        model.Identifier = output.TeamID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.Team, Action.Update, Galsavel.Milefen.Core.Audit.Fact.General, User.GetADUserEmail());
                        // Update returns nothing used here, so the reply echoes the posted model.
                        await _service.Update(auditLog, model.Domain);
                    }

                    // Both branches reply with the same model the client posted, changed only by
                    // the new IDs on insert.
                    return Json(model);
                }
                else
                {
                    // Validation errors go back as a 400 with the ModelState dictionary.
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

        /// <summary>
        /// Runs the same insert-or-update flow as TeamPost, with the same audit values and reply.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> TeamPostC([FromBody] TeamViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    if (model.Domain.TeamID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.Team, Action.Insert, Galsavel.Milefen.Core.Audit.Fact.General, User.GetADUserEmail());
                        var output = await _service.Add(auditLog, model.Domain);
                        model.Domain.TeamID = output.TeamID;

                        model.Identifier = output.TeamID;                    
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.Team, Action.Update, Galsavel.Milefen.Core.Audit.Fact.General, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }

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
        public async Task<IActionResult> ReadViewTeam([DataSourceRequest]DataSourceRequest request)
        {
            try
            {
                // TeamName and TeamState are passed to CreateOptionsFromRequest as its list of
                // properties to exclude.
                List<string> propertiesToExclude = new List<string>();
                propertiesToExclude.Add("TeamName");
                propertiesToExclude.Add("TeamState");

                // Paging, sorting and filtering are applied by the service through the options,
                // not in memory here.
                var result = await _service.GetList(auditLog, _GridInfraestructure.CreateOptionsFromRequest(request, propertiesToExclude));
                // Copies Data and Total into a Kendo DataSourceResult so the grid gets one page of
                // rows plus the overall count for its pager.
                DataSourceResult data = new DataSourceResult
                {
                    Data = result.Data,
                    Total = result.Total
                };
                return Json(data);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Delete([DataSourceRequest]DataSourceRequest request, Galsavel.Milefen.Core.Domain.Team.Team<Guid> obj)
        {
            try
            {
                // Only the team delete is audited; the list reload that follows reuses the same
                // AuditLog without resetting it.
                auditLog.SetValues(auditLog, Entity.Team, Action.Delete, Galsavel.Milefen.Core.Audit.Fact.General, User.GetADUserEmail());
                await _service.Delete(auditLog, obj);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // A fault is stored in ModelState instead of returned, so execution falls through
                // and reloads the grid with the error attached.
                ModelState.AddModelError("Error", ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
            try
            {
                // Null options are passed to the service, and the paging and sorting of the
                // request are applied afterwards by ToDataSourceResult.
                var result = await _service.GetList(auditLog, null);

                // ToDataSourceResult with ModelState puts any error added above into the result's
                // Errors, so the Kendo grid can show it after the delete.
                return Json(result.Data.ToDataSourceResult(request, ModelState));
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Despite the name, this overload deletes a team member, not a team; only TeamMemberID is
        /// set on the object sent to the service. Its route carries the Id (TeamSystem/Delete/{Id}),
        /// which keeps it apart from the team delete above.
        /// </summary>
        [HttpPost("[controller]/[action]/{Id}")]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                Galsavel.Milefen.Core.Domain.Team.TeamMember<Guid> obj = new Galsavel.Milefen.Core.Domain.Team.TeamMember<Guid> { TeamMemberID = Id };                

                auditLog.SetValues(auditLog, Entity.TeamMember, Action.Delete, Galsavel.Milefen.Core.Audit.Fact.General, User.GetADUserEmail());
                await _serviceMember.Delete(auditLog, obj);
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


        ///Team Member
        [HttpPost]
        public async Task<IActionResult> GetListTeamMember([DataSourceRequest]DataSourceRequest request, Guid itemId)
        {
            try
            {
                // Fetches the members of the team whose ID is itemId.
                var result = await _serviceMember.GetListParent(auditLog, itemId);
                // Kendo applies paging, sorting and filtering from the request to the returned
                // list in memory.
                return Json(result.Data.ToDataSourceResult(request));
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Same route shape as TeamRegister, with the team ID and the sub-tab flag in the path.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> IndexTeamMember(Guid Id, bool Visible)
        {
            try
            {
                WebSite.Models.Extender.TeamViewModel modelgrid = new WebSite.Models.Extender.TeamViewModel();
                modelgrid.Identifier = Id;
                modelgrid.SubTabVisible = Visible;

                modelgrid.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.milefenpersonal, Vistas.milefenpersonal_team_subTabTeamMember, null);


                return PartialView(modelgrid);
            }
            catch(FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch(Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Partial for the member mini-grid; Identifier holds the team ID that the grid passes to
        /// GetListTeamMember.
        /// </summary>
        public async Task<IActionResult> TeamMemberGrid(Guid Id)
        {
            try
            {
                WebSite.Models.Extender.TeamMemberViewModel modelgrid = new WebSite.Models.Extender.TeamMemberViewModel();
                modelgrid.Identifier = Id;

                modelgrid.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.milefenpersonal, Vistas.milefenpersonal_team_subTabTeamMember_miniGrid, null);


                return PartialView(modelgrid);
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

        /// <summary>
        /// Empty add form for a new member of team Id.
        /// </summary>
        public async Task<IActionResult> TeamMember(Guid Id)
        {
            try
            {
                WebSite.Models.Extender.TeamMemberViewModel modelgrid = new WebSite.Models.Extender.TeamMemberViewModel();
                modelgrid.TeamID = Id;

                modelgrid.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.milefenpersonal, Vistas.milefenpersonal_team_subTabTeamMember_aggForm, null);


                // TeamMemberID is Guid.Empty so that TeamMemberPost takes its insert branch; only
                // the team reference is set.
                modelgrid.Domain = new TeamMemberModel
                {
                    TeamMemberID = Guid.Empty,
                    Team = new Galsavel.Milefen.Core.Domain.Team.Team<Guid>() { TeamID = Id }
                
                };
                return PartialView(modelgrid);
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

        /// <summary>
        /// Edit form: Id is the team and IdTeamMember is the member to load.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{IdTeamMember}")]
        public async Task<IActionResult> TeamMember(Guid Id, Guid IdTeamMember)
        {            
            try
            {
                // The member is read before the form model is built, so a failed lookup ends in
                // the catch blocks without calling GetInformation.
                var outobject = await _serviceMember.Get(auditLog, IdTeamMember);

                WebSite.Models.Extender.TeamMemberViewModel modelgrid = new WebSite.Models.Extender.TeamMemberViewModel();
                // TeamID comes from the route Id, while Domain.Team below comes from the stored
                // member.
                modelgrid.TeamID = Id;                

                modelgrid.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.milefenpersonal, Vistas.milefenpersonal_team_subTabTeamMember_aggForm, null);
                // Copies the stored member's fields, including the Team and TeamFunction objects,
                // into the form model.
                modelgrid.Domain = new TeamMemberModel
                {
                    TeamMemberID = outobject.TeamMemberID,
                    Team = outobject.Team,
					TeamMemberName = outobject.TeamMemberName,
					TeamMemberState = outobject.TeamMemberState,
					TeamMemberAdmin = outobject.TeamMemberAdmin,
					TeamFunction = outobject.TeamFunction,
				};


                return PartialView(modelgrid);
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
        public async Task<IActionResult> TeamMemberPost([FromBody] TeamMemberViewModel model)
        {
            // The client sends the team and function as flat IDs on the view model; these lines
            // turn them into reference objects with only the ID set before validation and saving.
            model.Domain.Team = new Galsavel.Milefen.Core.Domain.Team.Team<Guid> { TeamID = model.TeamID };
            model.Domain.TeamFunction = new Galsavel.Milefen.Core.Domain.IFF.TeamFunction<Guid> { TeamFunctionID = model.TeamFunctionID};

            try
            {
                if (ModelState.IsValid)
                {
                    // Same rule as for teams: Guid.Empty inserts and any other ID updates.
                    if (model.Domain.TeamMemberID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.TeamMember, Action.Insert, Galsavel.Milefen.Core.Audit.Fact.General, User.GetADUserEmail());
                        var output = await _serviceMember.Add(auditLog, model.Domain);
                        // The new member ID is returned to the client in the echoed model so later
                        // posts update that member.
                        model.Domain.TeamMemberID = output.TeamMemberID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.TeamMember, Action.Update, Galsavel.Milefen.Core.Audit.Fact.General, User.GetADUserEmail());
                        await _serviceMember.Update(auditLog, model.Domain);
                    }

                    // The reply is the posted model, including the Team and TeamFunction
                    // references built at the top.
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

    }
}
