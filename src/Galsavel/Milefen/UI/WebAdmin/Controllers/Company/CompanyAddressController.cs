/*
 * MVC controller that serves the partial views and JSON endpoints for a company's addresses,
 * working through an address service and a role service. The constructor builds one AuditLog
 * stamped with the company ID from the Azure AD options, and every action hands that same object
 * to its service calls. The add, update and delete actions first overwrite its action fields
 * through SetValues. Index and both Address overloads build a CompanyAddressViewModel that holds
 * role membership data plus a domain model. GetList turns a Kendo grid request into service query
 * options.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.UI.WebAdmin.Models.Extender;
using WebSite.Controllers;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace Galsavel.Milefen.UI.WebAdmin.Controllers.Company
{
    public class CompanyAddressController : BaseController
    {
        private ICompanyAddressService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Shared by all actions of this instance, so a SetValues call in one action leaves its
        /// values on the log for any later call that uses it.
        /// </summary>
        private Core.Audit.AuditLog auditLog;
        private readonly AzureAdOptions azureAdOptions;

        public CompanyAddressController(ICompanyAddressService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            this._service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;

            // Guid.Parse throws a FormatException when the configured CompanyID is not a valid
            // GUID, so building the controller fails.
            auditLog = new Core.Audit.AuditLog
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = Core.Audit.App.Milefen
            };
        }

        /// <summary>
        /// Matches URLs such as /CompanyAddress/Index/{companyGuid}/true, binding the company ID
        /// and the sub-tab flag.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> Index(Guid Id, bool Visible)
        {
            try
            {
                var schema = new CompanyAddressViewModel();
                // Membership is requested for the Company module and the CompanyAddress view, with
                // no value for the last argument.
                schema.MemberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Company, Vistas.CompanyAddress, null);
                schema.SubTabVisible = Visible;
                // Only CompanyID is set, so the view starts with an empty address tied to that
                // company.
                schema.Domain = new CompanyAdressModel()
                {
                    CompanyID = Id
                };

                return PartialView(schema);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // Service faults return status 505 with only the fault message, while any other
                // exception returns 500 with the exception object as the body.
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
            // The four column names passed with the grid request to CreateOptionsFromRequest; what
            // it does with them is decided there.
            var properties = new List<string>();
            properties.Add("CompanyAddressDescription");
            properties.Add("AddressNumber");
            properties.Add("CityName");
            properties.Add("PostalCode");

            var options = _GridInfraestructure.CreateOptionsFromRequest(request, properties);
            var result = await _service.GetList(auditLog, options);

            // Data and Total are copied into Kendo's result type, which is the shape the grid
            // reads for rows and paging.
            var dataSourceResult = new DataSourceResult()
            {
                Data = result.Data,
                Total = result.Total
            };

            return Json(dataSourceResult);
        }

        [HttpPost]
        public async Task<IActionResult> AddAddress([FromBody]CompanyAddressViewModel model)
        {
            try
            {
                // Purpose is rebuilt from the flat PurposeID, replacing any purpose in the posted
                // Domain with one that carries only the ID.
                model.Domain.Purpose = new AdressPurpose<Guid>()
                {
                    PurposeID = model.PurposeID

                };
                // Marks the log as an Access action on the Company entity with the ActionInitial
                // fact and the user's email before the add.
                auditLog.SetValues(auditLog, Entity.Company, Core.Audit.Action.Access, Fact.ActionInitial, this.User.GetADUserEmail());                               
                await _service.Add(auditLog, model.Domain);
                // Echoes the posted model back; nothing returned by the service is included.
                return Json(model);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

        }

        [HttpGet("[controller]/[action]/{Id}/{IdAddress}")]
        public async Task<IActionResult> Address(Guid Id, Guid IdAddress)
        {
            try
            {
                // Loads the stored address; its fields are then copied one by one into a fresh
                // CompanyAdressModel for the view.
                var oldModel = await _service.Get(auditLog, IdAddress);

                var model = new CompanyAddressViewModel();
                // Unlike Index, membership here is looked up for the Address view.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Company, Vistas.Address, null);
                model.Domain = new CompanyAdressModel()
                {
                    AddressNumber = oldModel.AddressNumber,
                    CompanyAddressDescription = oldModel.CompanyAddressDescription,
                    City = oldModel.City,
                    CompanyAddressID = oldModel.CompanyAddressID,
                    CompanyAddressPrincipal = oldModel.CompanyAddressPrincipal,
                    CompanyID = oldModel.CompanyID,
                    PostalCode = oldModel.PostalCode,
                    Purpose = oldModel.Purpose,
                    PrincipalForContry = oldModel.PrincipalForContry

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

        [HttpPost]
        public async Task<IActionResult> UpdateAddress([FromBody]CompanyAddressViewModel model)
        {
            try
            {
                // Same PurposeID mapping as AddAddress, so the update carries only the purpose ID.
                model.Domain.Purpose = new AdressPurpose<Guid>()
                {
                    PurposeID = model.PurposeID
                };

                // Sets the log to an Update action before saving.
                auditLog.SetValues(auditLog, Entity.Company, Core.Audit.Action.Update, Fact.ActionInitial, this.User.GetADUserEmail());
                                
                await _service.Update(auditLog, model.Domain);
                return Json(model);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpGet("[controller]/[action]/{IdAddress}")]
        public async Task<IActionResult> DeleteAddress(Guid IdAddress)
        {
            // Sets the log to a Remove action before deleting.
            auditLog.SetValues(auditLog, Entity.Company, Core.Audit.Action.Remove, Fact.ActionInitial, this.User.GetADUserEmail());
            
            // The service receives an address object with only its ID set. There is no try block
            // here, so a failure propagates out of the action.
            await _service.Delete(auditLog, new CompanyAddress<Guid> { CompanyAddressID = IdAddress });
            return Ok();
        }

        /// <summary>
        /// Overload taking only the company ID; it returns the Address view with an empty address
        /// for that company, as used when creating one.
        /// </summary>
        public async Task<IActionResult> Address(Guid Id)
        {
            try
            {
                var model = new CompanyAddressViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Company, Vistas.Address, null);
                model.Domain = new CompanyAdressModel()
                {
                    CompanyID = Id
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
    }

}
