/*
 * MVC controller for corporate sector records. It renders the index page, the grid partial and the
 * edit partial, serves paged grid data to a Kendo grid, and creates, updates or deletes records
 * through the sector service. Each page or partial first loads membership (role) information for
 * its own view identifier. One audit log is built per controller instance with the company ID.
 * Every write sets its entity, action and user email on that log right before calling the service.
 * Service fault exceptions become status 505 carrying only the message, and other exceptions
 * become 500.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Mvc;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Http;
using WebSite.Models.Extender;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authentication;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.CorporateSector
{
    public class CorporateSectorController : BaseController
    {
        private ICorporateSectorService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;
        private Galsavel.Milefen.Core.Audit.AuditLog auditLog;
        private AzureAdOptions azureAdOptions;
        /// <summary>
        /// Guid.Parse throws if the configured CompanyID is not a valid GUID, so the controller
        /// cannot be constructed without a well-formed company ID in the Azure AD options.
        /// </summary>
        public CorporateSectorController(ICorporateSectorService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // The log is shared by all actions of this instance, and each write action overwrites
            // its values through SetValues, so those values must be set before every service call
            // that takes the log.
            auditLog = new Galsavel.Milefen.Core.Audit.AuditLog
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = Galsavel.Milefen.Core.Audit.App.Web,
            };
        }

        #region Mantenimiento                   
        /// <summary>
        /// Get para Obtener CorporateSector
        /// </summary>
        /// <param name="Id">
        /// Id CorporateSector
        /// </param>
        /// <returns></returns>
        [HttpGet]
        public async Task<IActionResult> CorporateSectorGet(Guid Id)
        {
            try
            {
                // The name and ID shown in the edit partial come from this record. If the service
                // returns null, the property reads below throw and the general catch answers 500.
                var response = await _service.Get(Id);
                CorporateSectorViewModel model;
                // The membership lookup uses the maintenance view identifier, separate from the
                // identifiers used by Index and GridCorporateSector, so permissions can differ per
                // view.
                model = new CorporateSectorViewModel
                {
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Configuracion, Vistas.Sector_Economica_Mantenimiento, null),
                    Domain= new CorporateSectorModel
                    {
                        CorporateSectorID = response.CorporateSectorID,
                        CorporateSectorName = response.CorporateSectorName,
                    },
                };
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                // Faults raised by the service are answered with status 505 and the fault message
                // text rather than the whole exception.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
        /// <summary>
        /// Post Add o Update para CorporateSector
        /// </summary>
        /// <param name="model">
        /// CorporateSectorViewModel
        /// </param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> CorporateSectorPost([FromBody]CorporateSectorViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // An empty ID marks a new record: the form posts Guid.Empty for records not
                    // yet saved, and any other value is treated as an update of an existing one.
                    if (model.Domain.CorporateSectorID == Guid.Empty)
                    {
                        auditLog.SetValues(Entity.CorporateSector, Action.Create, Fact.Unknown, User.GetADUserEmail());
                        var response = await _service.Add(auditLog,model.Domain);
                        // The ID generated by Add is copied back into the model, so the client
                        // gets the saved record's key in the JSON and later posts become updates.
                        model.Domain.CorporateSectorID = response.CorporateSectorID;
                    }
                    else
                    {
                        auditLog.SetValues(Entity.CorporateSector, Action.Update, Fact.Unknown, User.GetADUserEmail());
                        await _service.Update(auditLog,model.Domain);
                    }
                    // The posted model is echoed back, including the new ID after a create.
                    return Json(model);
                }
                else
                {
                    // No service call is made on invalid input. The client receives 400 with the
                    // ModelState validation errors.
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

        #endregion

        #region Extends

        /// <summary>
        ///  ActionResult para Mostrar CorporateSector
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> Index()
        {
            try
            {
                CorporateSectorViewModel model;
                model = new CorporateSectorViewModel
                {
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Configuracion, Vistas.Sector_Economica, null),
                };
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
        /// <summary>
        /// Action Result para Mostrar Grid CorporateSector
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> GridCorporateSector()
        {
            try
            {
                CorporateSectorViewModel model;
                model = new CorporateSectorViewModel
                {
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Configuracion, Vistas.Sector_Economica_Grid, null),
                };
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
        /// <summary>
        /// Action para Cargar Grid
        /// </summary>
        /// <param name="request">Parámetros de Kendo</param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest]DataSourceRequest request)
        {
            #region Agregar Campos de Buscar Extras                
            // Property names listed here are the fields the grid's text search is applied to.
            // Adding a name extends the search to that column.
            var searchFields = new List<string>();
            searchFields.Add("CorporateSectorName");
            #endregion

            // The Kendo request (paging, sorting, filtering) is turned into service options
            // together with the search fields. This action has no try/catch, so service errors
            // propagate to the pipeline instead of becoming 505 or 500.
            var result = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, searchFields));
            // Kendo needs Total, the full match count, to compute page numbers, while Data holds
            // only the current page.
            var dataR = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total,
            };
            return Json(dataR);
        }
        /// <summary>
        /// Action para Eliminar Registro CorporateSector
        /// </summary>
        /// <param name="Id">Id CorporateSector</param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            // Only the key is filled in, because the delete call identifies the record by its ID.
            var Item = new CorporateSector<Guid>
            {
                CorporateSectorID = Id,
            };
            try
            {
                auditLog.SetValues(Entity.CorporateSector, Action.Delete, Fact.Unknown, User.GetADUserEmail());
                await _service.Delete(auditLog,Item);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

            // Reached only when Delete did not throw. The JSON string "Ok" is the success signal
            // for the client.
            return Json("Ok");
        }
        #endregion
    }
}
