/*
 * Serves the manufacturer admin pages and their JSON endpoints. The index view, the grid partial
 * and the edit partial each ask the role service for membership information tied to the user's AD
 * role, a module and a view code. Creating, updating and deleting go through the manufacturer
 * service, together with a single audit record that the controller shares across its actions.
 * GetList turns a Kendo grid request into service query options. Service fault exceptions become
 * status 505 with their message, and any other exception becomes status 500.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.Core.Infrastructure;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Mvc;
using System.ServiceModel;
using Galsavel.Milefen.Core.Data;
using WebSite.Models.Extender;
using Galsavel.Milefen.Core.Domain.IFF;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authentication;
using Galsavel.Milefen.Core.Audit;
using Action = Galsavel.Milefen.Core.Audit.Action;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;

namespace WebSite.Controllers.Manufacturer
{
    public class ManufacturerController : BaseController
    {
        private IManufacturerService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        /// <summary>
        /// This second manufacturer service handle is read only by GetManufacturerList; every other
        /// action uses _service.
        /// </summary>
        private IManufacturerService _ManufacturerService;
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// The company and app on this audit record are fixed once in the constructor. Each write
        /// action then overwrites its entity, action, fact and user through SetValues before
        /// handing it to the service.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;

        public ManufacturerController(IManufacturerService service, IDomainObjectRoleService serviceMemberShip, IManufacturerService ManufacturerService, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            this._service = service;
            this._serviceMemberShip = serviceMemberShip;
            this._ManufacturerService = ManufacturerService;
            this._GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is not a valid GUID, so the controller
            // cannot be constructed.
            auditLog = new AuditLog() { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = App.WebAdmin };
        }

        [HttpGet]
        public async Task<IActionResult> ManufacturerGet(Guid Id)
        {
            try
            {
                // If Get returns null, reading ManufacturerID below throws and the request ends in
                // the generic 500 branch.
                Galsavel.Milefen.Core.Domain.IFF.Manufacturer<Guid> Manufacturer = await _service.Get(Id);

                ManufacturerViewModel model = new ManufacturerViewModel();
                // The view code differs per action: the edit partial passes M5008, Index passes
                // M5006 and the grid partial passes M5007.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.OtorgadoresCreditoPBCC, Vistas.M5008ManufacturerEdit, null);
                model.Domain = new ManufacturerModel()
                {
                    ManufacturerID = Manufacturer.ManufacturerID,
                    ManufacturerName = Manufacturer.ManufacturerName
                };

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // Only the fault message is returned here, while the generic branch below returns
                // the exception object itself.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> ManufacturerPost([FromBody] ManufacturerViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // An empty ID means a new record. For a post with ID
                    // 00000000-0000-0000-0000-000000000000, Add runs and the generated ID is
                    // copied back, so the JSON response carries the new key. Any other ID goes to
                    // Update.
                    if (model.Domain.ManufacturerID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.Manufacturer, Action.Create, Fact.Inserted, User.GetADUserEmail());
                        Galsavel.Milefen.Core.Domain.IFF.Manufacturer<Guid> domain = await _service.Add(auditLog, model.Domain);
                        model.Domain.ManufacturerID = domain.ManufacturerID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.Manufacturer, Action.Update, Fact.Inserted, User.GetADUserEmail());
                        await _service.Update(auditLog,  model.Domain);
                    }

                    return Json(model);
                }

                // Validation failures return 400 with the ModelState errors, and nothing is sent
                // to the service.
                return BadRequest(ModelState);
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

        // GET: Manufacturer
        public async Task<IActionResult> Index()
        {
            try
            {
                ManufacturerViewModel model = new ManufacturerViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.OtorgadoresCreditoPBCC, Vistas.M5006ManufacturerIndex, null);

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

        /// <summary>
        /// Returns the grid partial, with membership information resolved for the create view code.
        /// </summary>
        public async Task<IActionResult> GridManufacturer()
        {
            try
            {
                ManufacturerViewModel model = new ManufacturerViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.OtorgadoresCreditoPBCC, Vistas.M5007ManufacturerCreate, null);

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

        /// <summary>
        /// Returns the service's ManufacturerList property as it is, with no filtering or error
        /// mapping.
        /// </summary>
        public IEnumerable<Galsavel.Milefen.Core.Domain.IFF.Manufacturer<Guid>> GetManufacturerList()
        {
            var Manufacturer = _ManufacturerService.ManufacturerList;
            return Manufacturer;
        }

        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            // ManufacturerName is the only column named in this list that goes to
            // CreateOptionsFromRequest together with the grid's paging, sorting and filter
            // request.
            List<string> lstLinkColumn = new List<string>();
            lstLinkColumn.Add("ManufacturerName");

            var GridResult = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, lstLinkColumn));

            // The service result is repackaged as a DataSourceResult because the Kendo grid reads
            // its rows from Data and its page count from Total.
            var result = new DataSourceResult()
            {
                Data = GridResult.Data,
                Total = GridResult.Total
            };

            return Json(result);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // Only the ID is set on this object, so the service has just the key to identify
                // the record to delete.
                Galsavel.Milefen.Core.Domain.IFF.Manufacturer<Guid> Manufacturer = new Galsavel.Milefen.Core.Domain.IFF.Manufacturer<Guid>() { ManufacturerID = Id };

                auditLog.SetValues(auditLog, Entity.Manufacturer, Action.Delete, Fact.Inserted, User.GetADUserEmail());
                await _service.Delete(auditLog, Manufacturer);
                // On success the client receives the JSON string "Ok" and no entity data.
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

    }
}
