/*
 * ASP.NET Core MVC controller for the admin site that shows, lists and edits per-company feature
 * configuration records. The constructor builds one AuditLog for the configured company, and that
 * log is passed to every service call. Index returns the page, and GridFeatureConfigurationCompany
 * and FeatureConfigurationCompanyGet render partial views that carry the user's membership data.
 * GetList feeds the Kendo grid, and UpdateFeatureConfigurationCompany saves an edited row.
 */
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using WebSite.Models.Extender;

namespace Galsavel.Milefen.UI.WebAdmin.Controllers.FeatureConfigurationCompany
{
    public class FeatureConfigurationCompanyController : Controller
    {
        private IFeatureConfigurationCompanyService _ConfigurationTableService;
        private IDomainObjectRoleService _serviceMemberShip;
        /// <summary>
        /// Shared by all actions of this controller instance; the update action overwrites its
        /// values before saving.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;
        private GridInfraestructure _GridInfraestructure = new GridInfraestructure();
        public FeatureConfigurationCompanyController(IFeatureConfigurationCompanyService ConfigurationTableService, IOptions<AzureAdOptions> _AzureAdOptions, IDomainObjectRoleService serviceMemberShip)
        {
            _ConfigurationTableService = ConfigurationTableService;
            _serviceMemberShip = serviceMemberShip;
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is not a valid GUID, so the controller
            // cannot be constructed without one.
            auditLog = new AuditLog()
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.WebSite
            };
        }
        public IActionResult Index()
        {
            return View();
        }
        public async Task<IActionResult> GridFeatureConfigurationCompany()
        {

            try
            {
                FeatureConfigurationCompanyViewModel _ViewModel = new FeatureConfigurationCompanyViewModel();
                // Membership is looked up for the user's role against the Configuration module and
                // this grid's view.
                _ViewModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Configuration, Vistas.FeatureConfigurationCompany);
                return PartialView(_ViewModel);
            }
            catch (FaultException<ExceptionDetail> fa)
            {
                // This catch must come before the general Exception catch, which would otherwise
                // swallow service faults. Only the fault message is returned, with status 505.
                return StatusCode(505, fa.Message);
            }
            catch (Exception exp)
            {
                // Unlike the fault branch, this returns the whole exception object as the response
                // body.
                return StatusCode(500, exp);
            }
        }
        [HttpGet]
        public async Task<IActionResult> FeatureConfigurationCompanyGet(Guid Id)
        {
            try
            {
                FeatureConfigurationCompany<Guid> _DomainFeatureConfigurationCompany = await _ConfigurationTableService.Get(auditLog, Id);
                FeatureConfigurationCompanyViewModel _ViewModel = new FeatureConfigurationCompanyViewModel();
                // Asks for the edit view's membership, not the grid view's, so the rights checked
                // can differ from the grid's.
                _ViewModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Configuration, Vistas.FeatureConfigurationCompanyEdit);
                // Only the ID and the value are copied into the edit model; the other domain
                // fields stay unset.
                _ViewModel.Domain = new FeatureConfigurationCompanyModel()
                {

                    FeatureConfigurationCompanyID = _DomainFeatureConfigurationCompany.FeatureConfigurationCompanyID,
                    FeatureConfigurationCompanyValue = _DomainFeatureConfigurationCompany.FeatureConfigurationCompanyValue,

                };
                return PartialView(_ViewModel);
            }
            catch (FaultException<ExceptionDetail> fa)
            {
                return StatusCode(505, fa.Message);
            }
            catch (Exception exp)
            {
                return StatusCode(500, exp);
            }
        }

        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            // Column names passed with the grid request when building the query options for the
            // service.
            List<string> _Sorts = new List<string>();

            _Sorts.Add("FeatureConfigurationCompanyID");
            _Sorts.Add("FeatureConfigurationDescription");
            _Sorts.Add("FeatureConfigurationName");

            GridResult<FeatureConfigurationCompany<Guid>> _FeatureConfigurationCompanyList = await _ConfigurationTableService.GetList(auditLog, _GridInfraestructure.CreateOptionsFromRequest(request, _Sorts));
            // Kendo needs both the page of rows and the total count to page the grid.
            return Json(new DataSourceResult
            {
                Data = _FeatureConfigurationCompanyList.Data,
                Total = _FeatureConfigurationCompanyList.Total
            });
        }

        [HttpPost]
        public async Task<JsonResult> UpdateFeatureConfigurationCompany([Bind(Prefix = "models")] IEnumerable<FeatureConfigurationCompany<Guid>> model)
        {
            // Sets the shared audit entry to an Update of this entity by the user's email before
            // the service call runs.
            auditLog.SetValues(auditLog, Entity.FeatureConfigurationCompany, Galsavel.Milefen.Core.Audit.Action.Update, Fact.Successful, User.GetADUserEmail());
            // The grid posts a batch under the "models" prefix, but only its first record is
            // saved. An empty batch passes null.
            await _ConfigurationTableService.Update(auditLog, model.FirstOrDefault());
            return Json("OK");
        }
    }
}
