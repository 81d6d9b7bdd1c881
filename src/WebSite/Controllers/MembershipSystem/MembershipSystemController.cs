/*
 * Security settings per role are served and saved here: a role's screen objects within a domain
 * entity, its menu entries, and the company's audited entities. Each grid has a read action that
 * returns Kendo DataSourceResult JSON and an update action that receives a batch of rows bound
 * from the "models" prefix. One AuditLog instance, built in the constructor, is passed to every
 * service call. Update actions call SetValues on it before saving, so the saves carry the entity,
 * action and user email. Read actions pass it as constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Infrastructure;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Kendo.Mvc.UI;
using Kendo.Mvc.Extensions;
using System.Threading.Tasks;
using WebSite.Models.Extender;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.MembershipSystem
{
    /// <summary>
    /// Role-based security admin: each role's screen objects, menu entries and audited entities are
    /// listed as Kendo grid JSON and saved a posted batch at a time.
    /// </summary>
    public class MembershipSystemController : BaseController
    {

        IDomainEntityService _serviceEntity;
        IDomainObjectRoleService _serviceObjectRole;
        IDomainObjectService _serviceObject;
        IRoleService _serviceRole;
        IMenuRoleService _serviceMenuRole;

        GridInfraestructure _GridInfraestructure;

        /// <summary>
        /// Created once per controller instance and mutated by SetValues in the update actions, so
        /// its values are shared by all later calls made through this instance.
        /// </summary>
        private AuditLog auditLog;
        private IAuditEntityService _auditEntityService;
        private IAuditEntityCompanyService _auditEntityCompanyService;

        private AzureAdOptions azureAdOptions;

        public MembershipSystemController(IDomainEntityService serviceEntity, IDomainObjectRoleService serviceObjectRole, IDomainObjectService serviceObject,
            IRoleService serviceRole, IMenuRoleService serviceMenuRole, IAuditEntityService auditEntityService, IAuditEntityCompanyService auditEntityCompanyService, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _serviceEntity = serviceEntity;
            _serviceObjectRole = serviceObjectRole;
            _serviceObject = serviceObject;
            _serviceRole = serviceRole;
            _serviceMenuRole = serviceMenuRole;
            _auditEntityService = auditEntityService;
            _auditEntityCompanyService = auditEntityCompanyService;

            _GridInfraestructure = new GridInfraestructure();

            azureAdOptions = _AzureAdOptions.Value;

            // Guid.Parse throws if the configured CompanyID is null or not a valid Guid, so the
            // controller cannot be constructed with such a setting.
            auditLog = new AuditLog
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.Milefen
            };
        }

        /// <summary>
        /// Objetos por entidad de rol
        /// </summary>
        /// <param name="RoleID"></param>
        /// <param name="DomainEntityID"></param>
        /// <returns></returns>
        [HttpGet("[controller]/[action]/{RoleID}/{DomainEntityID}")]
        public async Task<IActionResult> ObjectDetail(Guid RoleID, Guid DomainEntityID)
        {
            var domainObjectRoleViewModel = new DomainObjectRoleViewModel
            {
                RoleID = RoleID,
                DomainEntityID = DomainEntityID
            };
            // These locals are aliases, not copies: domainObjectRoleView is the same object as
            // domainObjectRoleViewModel, and the model locals all point to domainObjectRoleModel.
            // Setting Domain on the alias therefore fills the view model returned below.
            var domainObjectRoleView = domainObjectRoleViewModel;
            var domainObjectRoleModel = new DomainObjectRoleModel();
            var domainObjectRoleViewModelDomain = domainObjectRoleModel;
            domainObjectRoleViewModelDomain.Role = await _serviceRole.Get(auditLog, RoleID);
            var domainObjectRoleModelDomain = domainObjectRoleViewModelDomain;
            // The DomainObject is a new, empty instance; only its DomainEntity is filled from the
            // service so the partial view can show which entity the objects belong to.
            DomainObject<System.Guid> _domainObject = new DomainObject<Guid>();
            _domainObject.DomainEntity = await _serviceEntity.Get(auditLog, DomainEntityID);
            domainObjectRoleModelDomain.DomainObject = _domainObject;
            domainObjectRoleView.Domain = domainObjectRoleModel;
            return PartialView(domainObjectRoleViewModel);
        }

        //Obtenemos la grilla de objetos por entidad de rol
        public async Task<IActionResult> ReadObjects([DataSourceRequest]DataSourceRequest request, Guid RoleID, Guid DomainEntityID)
        {
            var consulta = await _serviceObjectRole.GetDomainObjectRoleRbyRole_View(auditLog, RoleID, DomainEntityID, null);
            var querry = consulta;
            // Paging, sorting and filtering from the grid request are applied by
            // ToDataSourceResult to the Data the service returns.
            return Json(querry.Data.ToDataSourceResult(request));
        }

        //Actualizamos el objeto por rol
        [HttpPost]
        public async Task<JsonResult> UpdateObjects([Bind(Prefix = "models")] IEnumerable<DomainObjectRole<Guid>> model)
        {
            auditLog.SetValues(auditLog, Entity.Eent, Action.Aupg, Fact.Faier, User.GetADUserEmail());

            // Every row of the posted batch is saved.
            foreach (var item in model) await _serviceObjectRole.Update(auditLog, item);

            // Replies with the JSON string "OK". UpdateMenu and UpdateAudit reply with an empty
            // 200 instead.
            return Json("OK");
        }

        //Obtenemos entidades por rol
        public IActionResult EntityRoleView()
        {
            var viewDomainObjectRoleViewModel = new DomainObjectRoleViewModel();
            return View(viewDomainObjectRoleViewModel);
        }

        [HttpPost]
        public async Task<IActionResult> ReadViewEntity([DataSourceRequest]DataSourceRequest request)
        {
            // Field names handed to CreateOptionsFromRequest along with the grid request, which
            // turns them into the service's list options.
            List<string> filtro = new List<string> { "Modulo", "DomainEntityAlias", "DomainEntityDescription" };
            var consulta = await _serviceEntity.GetList(auditLog,  _GridInfraestructure.CreateOptionsFromRequest(request, filtro));
            
            // Data and Total come straight from the service, with no ToDataSourceResult call, so
            // the grid's paging and filtering are left to the service options built above.
            var querry = new DataSourceResult()
            {
                Data = consulta.Data,
                Total = consulta.Total
            };

            return Json(querry);

        }

        /// <summary>
        /// Menús por rol
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> MenuIndex()
        {
            MenuRoleViewModel MenuRoleView = new MenuRoleViewModel();

            var roleRequest = await _serviceRole.GetList(auditLog, null);

            // The first role from the unfiltered list preselects the page. If the list is empty,
            // FirstOrDefault leaves Role null.
            MenuRoleView.Domain = new MenuRoleModel
            {
                Role = roleRequest.Data.FirstOrDefault()
            };

            return View(MenuRoleView);
        }

        /// <summary>
        /// Only RoleID is set, and the partial view receives just that.
        /// </summary>
        public IActionResult GridMenu(Guid Id)
        {
            MenuRoleViewModel MenuRoleView = new MenuRoleViewModel();

            MenuRoleView.RoleID = Id;

            return PartialView(MenuRoleView);
        }

        public async Task<IActionResult> ReadMenu([DataSourceRequest]DataSourceRequest request, Guid RoleID)
        {
            // The whole result is paged and sorted in memory by ToDataSourceResult below.
            var query = await _serviceMenuRole.GetMenuRoleRbyRole(auditLog, RoleID, false, null);
            var consulta = query;
            return Json(consulta.ToDataSourceResult(request));
        }

        [HttpPost]
        public async Task<IActionResult> UpdateMenu([Bind(Prefix = "models")]IEnumerable<MenuRole<Guid>> model)
        {
            auditLog.SetValues(auditLog, Entity.Emnr, Action.Aupg, Fact.Faier, User.GetADUserEmail());

            // As with objects, every posted menu row is saved.
            foreach (var item in model) await _serviceMenuRole.Update(auditLog, item);

            return Ok();
        }

        public async Task<IActionResult> AuditEntity()
        {
            var auditEntityViewModel = new AuditEntityViewModel();
            // Loads the current user's permission information for the AuditEntity view of the
            // Seguridad module, using the role taken from the signed-in user.
            auditEntityViewModel.MemberShip = await _serviceObjectRole.GetInformation(auditLog, User.GetADUserRole(), Modulos.Seguridad, Vistas.AuditEntity, null);
            return View(auditEntityViewModel);
        }

        [HttpPost]
        public async Task<IActionResult> ReadAudit([DataSourceRequest]DataSourceRequest request)
        {
            var consulta = await _auditEntityCompanyService.GetList(auditLog, null);

            var cosulat = consulta;
            // Materialising to a list lets Count() below run on stored rows rather than enumerate
            // the source again.
            cosulat.Data = cosulat.Data.ToList();
            // The grid request is not applied here, so every row is sent and Total equals the
            // number of rows sent.
            var query = new DataSourceResult()
            {
                Data = cosulat.Data,
                Total = cosulat.Data.Count()
            };

            return Json(query);

        }

        [HttpPost]
        public async Task<IActionResult> UpdateAudit([Bind(Prefix = "models")] IEnumerable<AuditEntityCompany<Guid>> model)
        {
            // Rows are saved in order, so if one fails, the rows before it have already been saved
            // and the rest are skipped.
            try
            {
                auditLog.SetValues(auditLog, Entity.Eeig, Action.Aupg, Fact.Faier, User.GetADUserEmail());

                foreach (var item in model) await _auditEntityCompanyService.Update(auditLog, item);

                return Ok();
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> sex)
            {
                // A fault carrying ExceptionDetail is answered with status 505 and its message.
                // This catch must stay above the general one, because C# rejects a specific catch
                // that follows a catch of Exception.
                return StatusCode(505, sex.Message);
            }
            catch (Exception ex)
            {
                // Any other failure becomes a 500 with the exception message. UpdateObjects and
                // UpdateMenu have no such handling and let exceptions propagate.
                return StatusCode(500, ex.Message);
            }
        }

    }
}
