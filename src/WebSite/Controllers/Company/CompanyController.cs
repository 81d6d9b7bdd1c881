/*
 * Serves the company record screen. The GET action loads the first company from the service and
 * maps it into a form model. The POST action creates a company when the posted CompanyID is empty
 * and updates it otherwise, then returns the model as JSON. Both company actions share one audit
 * log object built in the constructor from the configured company ID. The POST stamps that log
 * with entity, action and the current user's email before each service call.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System.Security.Claims;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Antiforgery;
using WebSite.Models.Extender;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.Company
{
    public class CompanyController : BaseController
    {
        private ICompanyServices _service;
        private AuditLog auditLog;
        private readonly AzureAdOptions azureAdOptions;

        public CompanyController(ICompanyServices service, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is null or not a valid GUID, so every
            // request to this controller fails under that configuration.
            auditLog = new AuditLog { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = App.DataValidator };
        }

        [HttpGet]
        public async Task<IActionResult> AddCompany()
        {
            var model = new CompanyViewModel();
            // When a company exists, the form is returned as a prefilled partial view; otherwise
            // the full view gets an empty model.
            var proyect = await _service.GetFirst(auditLog);
            if (proyect != null)
            {
                model.Domain = new CompanyModel
                {
                    CompanyID = proyect.CompanyID,
                    CompanyName = proyect.CompanyName,
                    CompanyTINNumber = proyect.CompanyTINNumber,
                    CompanyAddress = proyect.CompanyAddress,
                    CompanyContact = proyect.CompanyContact,
                    CompanyContractEndDate = proyect.CompanyContractEndDate,
                    CompanyContractInitialDate = proyect.CompanyContractInitialDate,
                    CompanyNumberLicensedUsers = proyect.CompanyNumberLicensedUsers,
                    CompanyQuantityEmployees = proyect.CompanyQuantityEmployees,
                    CompanyType = proyect.CompanyType,
                    CompanyTypeLicense = proyect.CompanyTypeLicense,
                    CompanyViePlatformIntegration = proyect.CompanyViePlatformIntegration,
                    CompanyViePlatformIntegrationURI = proyect.CompanyViePlatformIntegrationURI,
                    CorporateSector = proyect.CorporateSector
                };
                // Assumes the stored company has its type, license type and sector loaded, since
                // each is dereferenced to copy its ID into the separate ID fields of the view
                // model.
                model.CompanyTypeID = proyect.CompanyType.CompanyTypeID;
                model.CompanyTypeLicenseID = proyect.CompanyTypeLicense.TypeLicenseID;
                model.CorporateSectorID = proyect.CorporateSector.CorporateSectorID;
                return PartialView(model);
            }
            return View(model);
        }

        [HttpPost]
        [AutoValidateAntiforgeryToken]
        public async Task<IActionResult> AddCompany(CompanyViewModel model)
        {
            // The posted form carries only IDs for the related entities, so each one is rebuilt as
            // an object holding just its ID before the domain model goes to the service. Any
            // related objects already on model.Domain are replaced.
            model.Domain.CorporateSector = new Galsavel.Milefen.Core.Domain.IFF.CorporateSector<Guid>
            {
                CorporateSectorID = model.CorporateSectorID
            };
            model.Domain.CompanyType = new Galsavel.Milefen.Core.Domain.IFF.CompanyType<Guid>
            {
                CompanyTypeID = model.CompanyTypeID
            };
            model.Domain.CompanyTypeLicense = new Galsavel.Milefen.Core.Domain.IFF.CompanyTypeLicense<Guid>
            {
                TypeLicenseID = model.CompanyTypeLicenseID
            };
            try
            {
                // An empty CompanyID marks a new record. A first submit posts Guid.Empty and takes
                // the Create branch; later submits carry the ID written back below and take the
                // Edit branch.
                if (model.Domain.CompanyID == Guid.Empty)
                {
                    #region AdHirring | Log

                    auditLog.SetValues(auditLog, Entity.Company, Action.Create, Fact.Success, User.GetADUserEmail());

                    #endregion AdHirring | Log

                    await _service.Add(auditLog, model.Domain);
                    // The new ID is read back with GetFirst, relying on the added company being
                    // the one GetFirst returns. It is stored in the model so the JSON response
                    // gives the client the ID for its next post.
                    var proyecto = await _service.GetFirst(auditLog);
                    model.Domain.CompanyID = proyecto.CompanyID;
                }
                else
                {
                    #region AdHirring | Log

                    auditLog.SetValues(auditLog, Entity.Company, Action.Edit, Fact.Success, User.GetADUserEmail());

                    #endregion AdHirring | Log

                    await _service.Update(auditLog, model.Domain);
                }
                return Json(model);
            }
            catch (Exception ex)
            {
                // Any exception, including one from the service, yields status 500 with the
                // exception object as the response body.
                return StatusCode(500, ex);
            }
        }

        [HttpGet]
        public IActionResult Index()
        {
            return View();
        }
    }
}
