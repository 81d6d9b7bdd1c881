/*
 * Handles geographical states for the web admin: it loads one state for a detail view, adds or
 * updates one from a JSON body, deletes one by id, pages grid data, and lists the states of one
 * country. The detail, index and grid actions each ask the membership service for role information
 * on a module and view pair before rendering. Each write shares the one auditLog built in the
 * constructor, whose entity, action and user email are set with SetValues just before the service
 * call. Service faults become status 505 with their message and other exceptions become status
 * 500.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;

using Kendo.Mvc.UI;

using WebSite.Controllers;
using WebSite.Models.Extender;

using CoreEntities = Galsavel.Milefen.Core.Domain;
using CoreModulos = Galsavel.Milefen.Core.Data.Modulos;
using CoreVistas = Galsavel.Milefen.Core.Data.Vistas;


namespace WebSite.Controllers.GeographicalState
{
    public class GeographicalState : BaseController
    {
        #region "Atributos y constructores"
        private Galsavel.Milefen.UI.Services.Contracts.IGeographicalStateService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private Galsavel.Milefen.UI.WebAdmin.Infraestructure.GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// One audit record is shared by all actions of this controller instance; each write
        /// overwrites its values with SetValues, so that call must come before the service call it
        /// describes.
        /// </summary>
        private AuditLog auditLog = null;
        private AzureAdOptions azureAdOptions = null;

        public GeographicalState(IGeographicalStateService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions>
    _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new Galsavel.Milefen.UI.WebAdmin.Infraestructure.GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is missing or not a GUID, so the
            // controller cannot be constructed.
            auditLog = new AuditLog() { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = App.WebAdmin};
        }
        #endregion

        #region "Metodos Estandar"

        [HttpGet]
        public async Task<IActionResult> GeographicalStateGet(Guid Id)
        {
            try
            {
                CoreEntities.IFF.GeographicalState<Guid> resultado = await this._service.Get(Id);

                GeographicalStateViewModel datos = new GeographicalStateViewModel();
                // The membership lookup uses the detail view constant, while Index and the grid
                // use their own view constants under the same module.
                datos.MemberShip = await this._serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), CoreModulos.Administracion, CoreVistas.Paises_estados_detalle);

                datos.Domain = new GeographicalStateModel
                {
                    GeographicalStateID = resultado.GeographicalStateID,
                    GeographicalStateName = resultado.GeographicalStateName,
                    Country = resultado.Country
                };

                return this.PartialView(datos);
            }
            catch (FaultException<ExceptionDetail> fe)
            {
                // Service faults are reported as 505 with only the fault message, which keeps them
                // apart from the 500 branch below.
                return this.StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                // The exception object itself is passed as the response value, not just its
                // message.
                return this.StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> GeographicalStatePost([FromBody] GeographicalStateViewModel model)
        {
            try
            {
                // An invalid model never reaches the service; the client gets a 400 with the
                // ModelState errors.
                if (this.ModelState.IsValid)
                {
                    // The country is rebuilt from the top-level CountryID, so any Country object
                    // sent inside Domain is replaced and only its ID reaches the service.
                    model.Domain.Country = new CoreEntities.IFF.Country<Guid>
                    {
                        CountryID = model.CountryID
                    };

                    // An unset id (Guid.Empty) means a new record and selects Insert; any other id
                    // selects Update with the same model.
                    if (model.Domain.GeographicalStateID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.Pais_estado, Galsavel.Milefen.Core.Audit.Action.Insert, Fact.Ninguno, User.GetADUserEmail());
                        CoreEntities.IFF.GeographicalState<Guid> resultado = await this._service.Add(auditLog, model.Domain);

                        // The generated id is copied back, so the returned JSON carries it and a
                        // later post of the same model takes the Update branch.
                        model.Domain.GeographicalStateID = resultado.GeographicalStateID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.Pais_estado, Galsavel.Milefen.Core.Audit.Action.Update, Fact.Ninguno, User.GetADUserEmail());
                        await this._service.Update(auditLog, model.Domain);
                    }

                    return this.Json(model);
                }
                else
                {
                    return this.BadRequest(ModelState);
                }

            }
            catch (FaultException<ExceptionDetail> fe)
            {
                return this.StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                return this.StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> Index()
        {
            try
            {

                GeographicalStateViewModel datos = new GeographicalStateViewModel();
                datos.MemberShip = await this._serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), CoreModulos.Administracion, CoreVistas.Paises_estados);

                // Task.FromResult only wraps a result that is already available, so awaiting it
                // adds no real asynchronous work.
                return await Task.FromResult(this.View(datos));
            }
            catch (FaultException<ExceptionDetail> fe)
            {
                return this.StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                return this.StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> GridGeographicalState()
        {
            try
            {
                var modulo = CoreModulos.Administracion;
                var vista = CoreVistas.Paises_estados_grid;
                GeographicalStateViewModel datos = new GeographicalStateViewModel();

                datos.MemberShip = await this._serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), modulo, vista);


                return this.PartialView(datos);
            }
            catch (FaultException<ExceptionDetail> fe)
            {
                return this.StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                return this.StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            // These view field names are given with the Kendo request when the grid options are
            // built for the service query.
            List<string> camposVista = new List<string>
            {
                "GeographicalStateName",
                "CountryName",
            };
            // This action has no try/catch, so a service failure here is not turned into a 505 or
            // 500 result.
            GridResult<CoreEntities.IFF.GeographicalState<Guid>> resultado = await this._service.GetList(this._GridInfraestructure.CreateOptionsFromRequest(request, camposVista));
            // The Kendo grid reads Data for the current page and Total for the full count, which
            // it needs to show its pager.
            var data = new DataSourceResult
            {
                Data = resultado.Data,
                Total = resultado.Total
            };

            return this.Json(data);
        }


        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            // Only the id is set on the entity; the service receives no other field for the
            // delete.
            CoreEntities.IFF.GeographicalState<Guid> domain = new CoreEntities.IFF.GeographicalState<Guid>()
            {
                GeographicalStateID = Id,
            };
            try
            {
                auditLog.SetValues(auditLog, Entity.Pais_estado, Galsavel.Milefen.Core.Audit.Action.Delete, Fact.Ninguno, User.GetADUserEmail());
                await this._service.Delete(auditLog, domain);

                // Success is reported as the JSON string "Ok".
                return this.Json("Ok");
            }
            catch (FaultException<ExceptionDetail> fe)
            {
                return this.StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                return this.StatusCode(500, ex);
            }
        }


        [HttpGet]
        public async Task<JsonResult> GetGeographicalStateByCountry(Guid Id)
        {
            // The country id is passed as the parent with a null second argument, and only the
            // Data list is returned, without any total.
            GridResult<CoreEntities.IFF.GeographicalState<Guid>> resultado = await this._service.GetListParent(Id, null);
            return this.Json(resultado.Data);
        }
        #endregion
    }
}
