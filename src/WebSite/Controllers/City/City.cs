/*
 * Handles city records for an admin web site: it loads one city into a partial view, adds or
 * updates a city from posted JSON, deletes by ID, pages a Kendo grid, and lists the cities of one
 * geographical state, all through ICityService. The constructor builds a single AuditLog holding
 * the Azure AD company ID, and every service call that takes an audit log receives this same
 * object. Before Add, Update or Delete, SetValues is called on it with the City entity, the action
 * and the signed-in user's email. Views get membership data from IDomainObjectRoleService, keyed
 * by the user's AD role, a module and a view. Service faults of type
 * FaultException<ExceptionDetail> return status 505 with the fault message, and any other
 * exception returns 500 with the exception object.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using System.ServiceModel;
using WebSite.Models.Extender;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Data;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authentication;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.City
{
    public class City : BaseController
    {
        #region [IOC URLs]
        private ICityService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;
        #endregion
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;

        public City(ICityService service,
                     IDomainObjectRoleService serviceMemberShip,
                     IOptions<AzureAdOptions> _AzureAdOptions
                   )
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;

            // Created directly rather than injected, so every request uses this controller's own
            // instance.
            _GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws a FormatException when the configured CompanyID is not a valid
            // GUID, so the controller cannot be built at all in that case.
            auditLog = new AuditLog
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.Web
            };
        }

        [HttpGet]
        public async Task<IActionResult> CityGet(Guid Id)
        {
            try
            {
                var model = await _service.Get(Id);
                // Membership here is looked up with the Vistas.Almacen view key, while Index and
                // GridCity each pass a different key.
                var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Administracion, Vistas.Almacen, null);
                // Only the ID, name and geographical state are copied from the service result into
                // a fresh CityModel for the view.
                return PartialView(new CityViewModel
                {
                    MemberShip = memberShip,
                    Domain = new CityModel
                    {
                        CityID = model.CityID,
                        CityName = model.CityName,
                        GeographicalState = model.GeographicalState
                    }
                });
            }
            catch (FaultException<ExceptionDetail> e)
            {
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }

        [HttpPost]
        public async Task<IActionResult> CityPost([FromBody] CityViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // The state is rebuilt from the top-level GeographicalStateID, so whatever
                    // state object came inside Domain is replaced and only its ID reaches the
                    // service.
                    model.Domain.GeographicalState = new GeographicalState<Guid> { GeographicalStateID = model.GeographicalStateID };

                    // An empty GUID marks a new city: a CityID of
                    // 00000000-0000-0000-0000-000000000000 goes to Add, and any other value goes
                    // to Update.
                    if (model.Domain.CityID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.City, Action.Add, Fact.None, User.GetADUserEmail());
                        var _return = await _service.Add(auditLog, model.Domain);
                        // The ID returned by Add is written back into the model, so the JSON
                        // response carries it and a later post of the same model takes the Update
                        // branch.
                        model.Domain.CityID = _return.CityID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.City, Action.Update, Fact.None, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }
                    return Json(model);
                }
                else
                {
                    // Invalid input returns the ModelState errors as a 400 response without
                    // calling the service.
                    return BadRequest(ModelState);
                }
            }
            catch (FaultException<ExceptionDetail> e)
            {
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }

        public async Task<IActionResult> Index()
        {
            try
            {
                var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Administracion, Vistas.ReferenciaGeneral, null);
                return View(new CityViewModel { MemberShip = memberShip });
            }
            catch (FaultException<ExceptionDetail> e)
            {
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }

        public async Task<IActionResult> GridCity()
        {
            try
            {
                var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Administracion, Vistas.AlmacenNew, null);
                return PartialView(new CityViewModel { MemberShip = memberShip });
            }
            catch (FaultException<ExceptionDetail> e)
            {
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }

        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            try
            {
                // These column names are passed along with the Kendo request when the service
                // options are built.
                var fields = new List<string> { "CityName", "GeographicalStateName", "CountryName" };
                var _return = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, fields));
                // The service result is repackaged as a DataSourceResult so the grid receives both
                // the page of data and the total row count.
                var _retorno = new DataSourceResult
                {
                    Data = _return.Data,
                    Total = _return.Total
                };
                return Json(_retorno);
            }
            catch (Exception e)
            {
                // There is no separate FaultException catch here, so service faults also come back
                // as 500.
                return StatusCode(500, e);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // Only the ID is set on the entity handed to Delete.
                var model = new City<Guid> { CityID = Id };
                auditLog.SetValues(auditLog, Entity.City, Action.Delete, Fact.None, User.GetADUserEmail());
                await _service.Delete(auditLog, model);
                // On success the response body is the JSON string "Ok".
                return Json("Ok");
            }
            catch (FaultException<ExceptionDetail> e)
            {
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }

        /// <summary>
        /// Permite obtener una ciudad de acuerdo al código del estado.
        /// </summary>
        /// <param name="Id"></param>
        /// <returns>Una lista de ciudades</returns>
        [HttpGet]
        public async Task<IActionResult> GetCityByGeographicalState(Guid Id)
        {
            try
            {
                // The second argument is passed as null, and only the Data part of the result is
                // returned, without a total.
                var _return = await _service.GetListByIdOptionTwo(Id, null);
                return Json(_return.Data);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }
    }
}
