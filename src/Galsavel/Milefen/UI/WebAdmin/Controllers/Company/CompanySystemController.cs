/*
 * An MVC controller behind the admin company screen that shows and saves a single company record.
 * Index renders the full page and the GET Company action renders the editable partial; both read
 * the record through GetFirst and attach the user's membership data for their view. The POST
 * Company action either creates or updates the record, depending on whether it already has an ID.
 * All service calls share one audit log, built in the constructor from the configured company ID.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace Galsavel.Milefen.UI.WebAdmin.Controllers.Company
{
    public class CompanySystemController : WebSite.Controllers.BaseController
    {
        ICompanyServices _service;
        IDomainObjectRoleService _serviceMemberShip;
        /// <summary>
        /// Passed to every service call. The POST action rewrites its action and user fields
        /// through SetValues before it writes.
        /// </summary>
        AuditLog auditLog;
        AzureAdOptions azureAdOptions;

        public CompanySystemController(ICompanyServices service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is missing or not a valid GUID, so the
            // controller cannot be built with bad configuration.
            auditLog = new AuditLog { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = App.Milefen };
        }

        public async Task<IActionResult> Index()
        {
            try
            {
                // A null result means no company has been saved yet.
                var company = await _service.GetFirst(auditLog);
                var viewModel = new WebSite.Models.Extender.CompanyViewModel()
                {
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Admin, Vistas.Admin_Sociedad, null)
                };
                if (company == null)
                {
                    // With Domain left unset, the view renders with no company data.
                    return View(viewModel);
                }
                viewModel.Domain = new WebSite.Models.Extender.CompanyModel()
                {
                    CompanyID = company.CompanyID,
                    CompanyName = company.CompanyName,
                    CompanyTINNumber = company.CompanyTINNumber,
                    CompanyAddress = company.CompanyAddress,
                    CompanyContact = company.CompanyContact,
                    CompanyContractEndDate = company.CompanyContractEndDate,
                    CompanyContractInitialDate = company.CompanyContractInitialDate,
                    CompanyNumberLicensedUsers = company.CompanyNumberLicensedUsers,
                    CompanyQuantityEmployees = company.CompanyQuantityEmployees,
                    CompanyType = company.CompanyType,
                    CompanyTypeLicense = company.CompanyTypeLicense,
                    CompanyViePlatformIntegration = company.CompanyViePlatformIntegration,
                    CompanyViePlatformIntegrationURI = company.CompanyViePlatformIntegrationURI,
                    CorporateSector = company.CorporateSector
                };
                return View(viewModel);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                // Service faults become a 505 response carrying only the fault message, while any
                // other exception becomes a 500 response carrying the exception object.
                return StatusCode((int)System.Net.HttpStatusCode.HttpVersionNotSupported, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode((int)System.Net.HttpStatusCode.InternalServerError, ex);
            }
        }

        /// <summary>
        /// The flag is part of the path, so a request to CompanySystem/Company/true sets
        /// SubTabVisible to true.
        /// </summary>
        [HttpGet("[controller]/[action]/{Visible}")]
        public async Task<IActionResult> Company(bool Visible)
        {
            try
            {
                var viewModel = new WebSite.Models.Extender.CompanyViewModel();
                viewModel.SubTabVisible = Visible;
                viewModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Admin, Vistas.Admin_Sociedad_Company, null);
                var domain = await _service.GetFirst(auditLog);
                if (domain == null)
                {
                    return PartialView(viewModel);
                }
                viewModel.Domain = new WebSite.Models.Extender.CompanyModel()
                {
                    CompanyID = domain.CompanyID,
                    CompanyName = domain.CompanyName,
                    CompanyTINNumber = domain.CompanyTINNumber,
                    CompanyAddress = domain.CompanyAddress,
                    CompanyContact = domain.CompanyContact,
                    CompanyContractEndDate = domain.CompanyContractEndDate,
                    CompanyContractInitialDate = domain.CompanyContractInitialDate,
                    CompanyNumberLicensedUsers = domain.CompanyNumberLicensedUsers,
                    CompanyQuantityEmployees = domain.CompanyQuantityEmployees,
                    CompanyType = domain.CompanyType,
                    CompanyTypeLicense = domain.CompanyTypeLicense,
                    CompanyViePlatformIntegration = domain.CompanyViePlatformIntegration,
                    CompanyViePlatformIntegrationURI = domain.CompanyViePlatformIntegrationURI,
                    CorporateSector = domain.CorporateSector
                };
                // The nested objects' IDs are copied into flat fields that the partial binds to.
                // If any nested object is null, the exception falls through to the general catch
                // and yields a 500.
                viewModel.CompanyTypeID = domain.CompanyType.CompanyTypeID;
                viewModel.CompanyTypeLicenseID = domain.CompanyTypeLicense.TypeLicenseID;
                viewModel.CorporateSectorID = domain.CorporateSector.CorporateSectorID;
                return PartialView(viewModel);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode((int)System.Net.HttpStatusCode.HttpVersionNotSupported, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode((int)System.Net.HttpStatusCode.InternalServerError, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Company([FromBody] WebSite.Models.Extender.CompanyViewModel model)
        {
            // Mirrors the GET action: the flat IDs posted by the form are turned back into the
            // nested reference objects the domain type expects.
            model.Domain.CorporateSector = new Galsavel.Milefen.Core.Domain.IFF.CorporateSector<Guid> { CorporateSectorID = model.CorporateSectorID };
            model.Domain.CompanyType = new Galsavel.Milefen.Core.Domain.IFF.CompanyType<Guid> { CompanyTypeID = model.CompanyTypeID };
            model.Domain.CompanyTypeLicense = new Galsavel.Milefen.Core.Domain.IFF.CompanyTypeLicense<Guid> { TypeLicenseID = model.CompanyTypeLicenseID };
            try
            {
                // An empty GUID means the record does not exist yet, so it is created; any other
                // ID updates the existing record.
                if (model.Domain.CompanyID == Guid.Empty)
                {
                    // Marks the audit entry as a Create by the current user's email before the
                    // write.
                    auditLog.SetValues(auditLog, Entity.Overview, Core.Audit.Action.Create, Fact.Empty, User.GetADUserEmail());
                    await _service.Add(auditLog, (Core.Domain.Company.Company<Guid>)model.Domain);
                    // Add's return value is not used, so the new ID is read back from the stored
                    // company.
                    var result = await _service.GetFirst(auditLog);
                    // Storing the ID in the returned model means the client's next save takes the
                    // update path instead of creating again.
                    model.Domain.CompanyID = result.CompanyID;
                }
                else
                {
                    auditLog.SetValues(auditLog, Entity.Overview, Core.Audit.Action.Update, Fact.Empty, User.GetADUserEmail());
                    await _service.Update(auditLog, (Core.Domain.Company.Company<Guid>)model.Domain);
                }
            }
            catch (Exception ex)
            {
                // This action has no separate fault branch, so every failure, including service
                // faults, returns 500.
                return StatusCode((int)System.Net.HttpStatusCode.InternalServerError, ex);
            }
            // Echoes the posted model, with CompanyID filled in after a create.
            return Json(model);
        }
    }
}
