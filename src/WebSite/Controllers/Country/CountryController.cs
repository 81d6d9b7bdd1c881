/*
 * Handles the country screens of the web admin: it reads one country, creates or updates a
 * country, deletes one, and serves a Kendo grid list and a dropdown list through ICountryService.
 * One AuditLog is built in the constructor with the company ID from the Azure AD options. Each
 * write action stamps it with entity, action and user email before passing it to the service. The
 * view actions also load the current role's membership permissions for their view. Most actions
 * map a WCF FaultException to status 505 with its message and any other exception to 500.
 */
namespace WebSite.Controllers.Country
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Kendo.Mvc.UI;
    using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
    using Microsoft.AspNetCore.Mvc;
    using Galsavel.Milefen.UI.Services.Contracts;
    using WebSite.Models.Extender;
    using Microsoft.Extensions.Options;
    using Microsoft.AspNetCore.Authentication;
    using Galsavel.Milefen.Core.Audit;
    using Galsavel.Milefen.Core.Infrastructure;
    using Action = Galsavel.Milefen.Core.Audit.Action;

    public class CountryController : BaseController
    {
        private readonly ICountryService _service;
        private readonly IDomainObjectRoleService _serviceMemberShip;
        /// <summary>
        /// Turns an incoming Kendo DataSourceRequest into the options object that the service's
        /// GetList expects.
        /// </summary>
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Every service call receives this audit log. Add, Edit and Delete overwrite its fields
        /// through SetValues right before the call, so it carries the details of the latest write.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;

        public CountryController(ICountryService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            azureAdOptions = _AzureAdOptions.Value;
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();

            // new Guid throws a FormatException if the configured CompanyID is not a GUID string,
            // which makes controller construction fail.
            auditLog = new AuditLog
            {
                CompanyID = new Guid(azureAdOptions.CompanyID),
                App = App.WebAdmin
            };
        }

        [HttpGet]
        public async Task<IActionResult> CountryGet(Guid Id)
        {
            try
            {
                // If the service returns null, reading result.CountryID throws, and the generic
                // catch turns that into a 500.
                var result = await _service.Get(Id);

                var model = new CountryViewModel();
                //Permisos del usuario actual en la vista
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Galsavel.Milefen.Core.Data.Modulos.Location, Galsavel.Milefen.Core.Data.Vistas.Country);
                // Only the ID and the name are copied into the view model's domain object.
                model.Domain = new CountryModel() { CountryID = result.CountryID, CountryName = result.CountryName};
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                // This catch must come before the general Exception catch, since a more specific
                // type cannot follow a general one in C#. Only the fault message is sent back.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> CountryPost([FromBody]CountryViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // An empty ID means a new record. For example, posting CountryID = Guid.Empty
                    // calls Add, and the ID the service returns is written back so the JSON reply
                    // holds the new key. Any other ID calls Update with that ID.
                    if (model.Domain.CountryID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.CountryView, Action.Add, Fact.User, User.GetADUserEmail());
                        var Country = await _service.Add(auditLog, model.Domain);
                        model.Domain.CountryID = Country.CountryID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.CountryView, Action.Edit, Fact.User, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }

                    return Json(model);
                }
                else
                {
                    // Invalid input returns 400 with the validation errors, and no service call is
                    // made.
                    return BadRequest(ModelState);
                }

            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Loads the full search page with the permissions for the CountrySearch view. GridCountry
        /// below does the same as a partial view for the _Country view.
        /// </summary>
        public async Task<IActionResult> Index()
        {
            try
            {
                var model = new CountryViewModel();
                //Permisos del usuario actual en la vista
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Galsavel.Milefen.Core.Data.Modulos.Location, Galsavel.Milefen.Core.Data.Vistas.CountrySearch);
                return View(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> GridCountry()
        {
            try
            {
                var model = new CountryViewModel();
                //Permisos del usuario actual en la vista
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Galsavel.Milefen.Core.Data.Modulos.Location, Galsavel.Milefen.Core.Data.Vistas._Country);
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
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
            // CountryName is the only property passed on as searchable for the grid's filter text.
            var searchProperyNames = new List<string> { "CountryName" };

            // There is no try/catch here, so service exceptions leave this action unhandled.
            GridResult<Galsavel.Milefen.Core.Domain.IFF.Country<Guid>> result = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, searchProperyNames));
            // Kendo expects Data plus Total so the grid can page over the full count rather than
            // just the rows returned.
            var resultGrid = new DataSourceResult()
            {
                Data = result.Data,
                Total = result.Total
            };
            return Json(resultGrid);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // The delete request is built with only the key set, and no other country fields
                // are loaded.
                var domain = new Galsavel.Milefen.Core.Domain.IFF.Country<Guid> { CountryID = Id };
                auditLog.SetValues(auditLog, Entity.CountryView, Action.Delete, Fact.User, User.GetADUserEmail());
                await _service.Delete(auditLog, domain);
                // On success the reply is the JSON string "Ok".
                return Json("Ok");
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        #region Drop Down
        [HttpGet]
        public async Task<JsonResult> GetCountries()
        {
            // Passes null options instead of a grid request and serializes the whole GridResult,
            // not just its Data.
            var _result = await _service.GetList(null);
            return Json(_result);
        }
        #endregion


    }
}
