/*
 * Serves the team member admin screens. Index loads membership information for the current user's
 * role and renders the page. GetList answers grid paging requests, and TeamMemberGet fills the
 * edit partial. TeamMemberPost creates or updates a member, and Delete removes one by id. A single
 * audit log object, built in the constructor with the configured company id, is passed to every
 * service call, and the write actions first stamp it with entity, action and user email.
 */
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Team;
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
using WebSite.Models.Extender;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.TeamMember
{
    public class TeamMemberController : BaseController
    {
        #region  Variables
        private ITeamMemberService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Created once per controller instance; Post and Delete overwrite its entity, action, fact
        /// and user fields before each write call.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;
        #endregion

        #region Constructors and Destructor
        public TeamMemberController
        (
            ITeamMemberService service,
            IDomainObjectRoleService serviceMemberShip,
            IOptions<AzureAdOptions> _AzureAdOptions
        )
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is null or not a GUID, so the
            // controller cannot be constructed with such a value.
            auditLog = new AuditLog()
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.WebManagement,
            };
        }
        #endregion 

        #region Ajax
        [HttpGet]
        public async Task<IActionResult> TeamMemberGet(Guid Id)
        {
            // The result is dereferenced without a check, so a null from the service ends in a
            // NullReferenceException while the view model is built.
            var TeamMember = await _service.Get(auditLog, Id);

            // Only these six fields are copied into the view model for the edit partial.
            var Result = new TeamMemberViewModel()
            {
                Domain = new TeamMemberModel()
                {
                    TeamMemberID = TeamMember.TeamMemberID,
                    TeamMemberName = TeamMember.TeamMemberName,
                    Team = TeamMember.Team,
                    TeamFunction = TeamMember.TeamFunction,
                    TeamMemberState = TeamMember.TeamMemberState,
                    TeamMemberAdmin = TeamMember.TeamMemberAdmin,
                }
            };


            return PartialView(Result);
        }

        [HttpPost]
        public async Task<IActionResult> TeamMemberPost([FromBody]TeamMemberViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // The form sends team and function as bare ids, so each is wrapped in an
                    // object that carries only that id; their other properties stay at defaults.
                    model.Domain.Team = new Team<Guid>() { TeamID = model.TeamID };
                    model.Domain.TeamFunction = new TeamFunction<Guid>() { TeamFunctionID = model.TeamFunctionID };

                    // An empty id marks a new member. Add returns the stored object, and its id is
                    // copied back so the returned JSON carries it and a later post of the same
                    // model takes the Update branch.
                    if (model.Domain.TeamMemberID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.TeamMember, Action.Create, Fact.Empty, User.GetADUserEmail());
                        Galsavel.Milefen.Core.Domain.Team.TeamMember<Guid> obj = await _service.Add(auditLog, model.Domain);
                        model.Domain.TeamMemberID = obj.TeamMemberID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.TeamMember, Action.Update, Fact.Empty, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }


                    // The reply is the posted model, not a fresh read from the service.
                    return Json(model);
                }
                else
                {
                    // The ModelState errors are returned as the body of the 400 response.
                    return BadRequest(ModelState);
                }

            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // A service fault is turned into status 505 with only its message, while any other
                // exception becomes status 500 with the exception object as the body.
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
            //Create list options   
            List<String> ExcludedFields = new List<String>();
            // These four names are handed to CreateOptionsFromRequest together with the grid
            // request as its excluded fields.
            ExcludedFields.Add("TeamMemberName");
            ExcludedFields.Add("TeamFunctionName");
            ExcludedFields.Add("TeamMemberState");
            ExcludedFields.Add("TeamMemberAdmin");

            var result = await _service.GetList
            (
                auditLog, _GridInfraestructure.CreateOptionsFromRequest(request, ExcludedFields));

            // Only the page of rows and the total count are copied, which is the shape the grid
            // data source reads.
            var DataSourceResult = new DataSourceResult() { Data = result.Data, Total = result.Total };

            return Json(DataSourceResult);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // Deleting needs only the key, so the member object sent to the service has just
                // TeamMemberID set.
                Galsavel.Milefen.Core.Domain.Team.TeamMember<Guid> obj =
                    new Galsavel.Milefen.Core.Domain.Team.TeamMember<Guid>() { TeamMemberID = Id };

                auditLog.SetValues(auditLog, Entity.TeamMember, Action.Delete, Fact.Empty, User.GetADUserEmail());
                await _service.Delete(auditLog, obj);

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

        #region Views
        public async Task<IActionResult> Index()
        {
            try
            {
                var model = new TeamMemberViewModel();

                // Membership information is looked up for the user's role, this module and the
                // index view, with null as the last argument, and is attached to an otherwise
                // empty model.
                model.MemberShip = await _serviceMemberShip.GetInformation
                    (
                        auditLog, User.GetADUserRole(), Galsavel.Milefen.Core.Data.Modulos.TeamMembers, Galsavel.Milefen.Core.Data.Vistas.TeamMembersIndex, null
                    );

                return View(model);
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
