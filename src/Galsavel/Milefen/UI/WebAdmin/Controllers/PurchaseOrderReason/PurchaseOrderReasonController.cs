/*
 * Serves the admin pages for purchase order reason records. Index and GridPurchaseOrderReason
 * render a page or partial carrying membership information for the user's AD role, and GetList
 * feeds a Kendo grid with paged results. PurchaseOrderReasonGet loads one record into a popup
 * model, while PurchaseOrderReasonPost and Delete add, update or remove records through the reason
 * service. The controller keeps one auditLog object, built in the constructor; each write action
 * stamps it with SetValues just before calling the service. Every action except GetList maps a WCF
 * fault to status 505 with its message and any other exception to 500.
 */
namespace Galsavel.Milefen.UI.WebAdmin.Controllers.PurchaseOrderReason
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Galsavel.Milefen.Core.Audit;
    using Galsavel.Milefen.Core.Data;
    using Galsavel.Milefen.Core.Domain.IFF;
    using Galsavel.Milefen.UI.Services.Contracts;
    using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
    using Kendo.Mvc.UI;
    using Microsoft.AspNetCore.Authentication;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.Extensions.Options;
    using WebSite.Models.Extender;

    public class PurchaseOrderReasonController : Controller
    {
        /// <summary>
        /// All reads and writes of purchase order reasons go through this service.
        /// </summary>
        private IPurchaseOrderReasonService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        /// <summary>
        /// Created here rather than injected; GetList uses it to turn the grid request into service
        /// query options.
        /// </summary>
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Shared by every action of this controller instance, so the values from the latest
        /// SetValues call are the ones sent with the next write.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;

        /// <summary>
        /// Inicializa Objeto
        /// </summary>
        /// <param name="service"></param>
        /// <param name="serviceMemberShip"></param>
        /// <param name="_AzureAdOptions"></param>
        public PurchaseOrderReasonController(IPurchaseOrderReasonService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            this._service = service;
            this._serviceMemberShip = serviceMemberShip;
            this._GridInfraestructure = new GridInfraestructure();
            this.azureAdOptions = _AzureAdOptions.Value;

            // Setea los parámetros de auditoría
            this.auditLog = new AuditLog() { CompanyID = Guid.Parse(this.azureAdOptions.CompanyID), App = App.Milefen };
        }

        /// <summary>
        /// Exibe una página con un grid
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> Index()
        {
            try
            {
                // Cria el modelo que recibirá la vista
                PurchaseOrderReasonViewModel model = new PurchaseOrderReasonViewModel();

                // Passes the audit log as it was built in the constructor, since no SetValues call
                // precedes this read.
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Modulos.RALLANO, Vistas.Options_Logistics_RALLANO_Data_PurchaseOrderReason);

                return View(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fault)
            {
                // A WCF fault returns status 505 with only the fault message as the body.
                return StatusCode(505, fault.Message);
            }
            catch (Exception exception)
            {
                // Any other exception returns status 500 with the exception object itself as the
                // result value.
                return StatusCode(500, exception);
            }
        }

        /// <summary>
        /// Exibe el Grid con la lista de 
        /// </summary>
        /// <returns></returns>
        public async Task<IActionResult> GridPurchaseOrderReason()
        {
            try
            {
                // Cria el modelo que recibirá la vista
                PurchaseOrderReasonViewModel model = new PurchaseOrderReasonViewModel();

                // Tabs adicionales
                   model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Modulos.RALLANO, Vistas.Options_Logistics_RALLANO_Data_PurchaseOrderReason);

                // Same membership lookup as Index, but rendered as a partial so it can be embedded
                // in an existing page.
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fault)
            {
                return StatusCode(505, fault.Message);
            }
            catch (Exception exception)
            {
                return StatusCode(500, exception);
            }
        }

        /// <summary>
        /// Da la lista de todos los tipos de razón de orden de compra.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest]DataSourceRequest request)
        {
            // These two field names are handed to CreateOptionsFromRequest together with the
            // grid's paging, sorting and filtering request.
            List<String> forInclude = new List<string>();
            forInclude.Add("PurchaseOrderReasonID");
            forInclude.Add("PurchaseOrderReasonName");

            // This action has no try/catch, so a service or conversion exception propagates out of
            // the action.
            var items = await this._service.GetList(this._GridInfraestructure.CreateOptionsFromRequest(request, forInclude));

            // Monta un Objeto para exibición del MDVC
            DataSourceResult result = new DataSourceResult()
            {
                Data = items.Data,
                Total = items.Total
            };

            // Data and Total are copied from the service result, so the grid can show the current
            // page and the overall record count for paging.
            return Json(result);
        }

        /// <summary>
        /// Elimina el registro seleccionado
        /// </summary>
        /// <param name="Id">Identificador del registro</param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // Only the ID is set, and the remaining fields keep their defaults, so the service
                // identifies the record by ID alone.
                PurchaseOrderReason<Guid> item = new PurchaseOrderReason<Guid>() { PurchaseOrderReasonID = Id };

                // Stamps the shared audit log with the deleted action, the Menu entity and the
                // current user's email before the delete call uses it.
                this.auditLog.SetValues(this.auditLog, Entity.Menu, Galsavel.Milefen.Core.Audit.Action.Deleted, Fact.Add, this.User.GetADUserEmail());
                await this._service.Delete(this.auditLog, item);

                // On success the client receives the JSON string "Ok" instead of the deleted
                // record.
                return Json("Ok");
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fault)
            {
                return StatusCode(505, fault.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }

        /// <summary>
        /// Abre un popup de visualización del registro seleccionado.
        /// </summary>
        /// <param name="Id">Identificador del registro</param>
        /// <returns></returns>
        [HttpGet]
        public async Task<IActionResult> PurchaseOrderReasonGet(Guid Id)
        {
            try
            {
                // If Get returns null, reading its properties below throws, and the generic catch
                // turns that into a 500.
                PurchaseOrderReason<Guid> sites = await this._service.Get(Id);

                PurchaseOrderReasonViewModel model = new PurchaseOrderReasonViewModel();

                // Tabs adicionales
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Modulos.RALLANO, Vistas.Reports_Logistics_RALLANO_PurchaseOrderReason);
                // Only the ID and name are copied into the popup model.
                model.Domain = new PurchaseOrderReasonModel()
                {
                    PurchaseOrderReasonID = sites.PurchaseOrderReasonID,
                    PurchaseOrderReasonName = sites.PurchaseOrderReasonName
                };

                // Render parcial view
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fault)
            {
                return StatusCode(505, fault.Message);
            }
            catch (Exception exception)
            {
                return StatusCode(500, exception);
            }
        }

        /// <summary>
        /// Realiza las operaciones de alta y actualización del registro
        /// </summary>
        /// <param name="model">Objeto</param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> PurchaseOrderReasonPost([FromBody]PurchaseOrderReasonViewModel model)
        {
            try
            {
                // An invalid body returns 400 with the ModelState errors, and nothing reaches the
                // service.
                if (ModelState.IsValid)
                {
                    // An empty ID marks a new record. A body with ID
                    // 00000000-0000-0000-0000-000000000000 goes to Add, and any other ID goes to
                    // Update.
                    if (model.Domain.PurchaseOrderReasonID == Guid.Empty)
                    {
                        this.auditLog.SetValues(this.auditLog, Entity.Menu, Galsavel.Milefen.Core.Audit.Action.Add, Fact.Add, this.User.GetADUserEmail());
                        PurchaseOrderReason<Guid> item = await this._service.Add(this.auditLog, (PurchaseOrderReason<Guid>)model.Domain);

                        // Copies the ID assigned by the service back into the model, so the JSON
                        // response carries the new record's key.
                        model.Domain.PurchaseOrderReasonID = item.PurchaseOrderReasonID;
                    }
                    else
                    {
                        this.auditLog.SetValues(this.auditLog, Entity.Menu, Galsavel.Milefen.Core.Audit.Action.Changed, Fact.Add, this.User.GetADUserEmail());
                        await this._service.Update(this.auditLog, (PurchaseOrderReason<Guid>)model.Domain);
                    }

                    // Returns the submitted model, which holds the new ID after an add and is
                    // unchanged after an update.
                    return Json(model);
                }
                else
                {
                    return BadRequest(ModelState);
                }
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fault)
            {
                return StatusCode(505, fault.Message);
            }
            catch (Exception exception)
            {
                return StatusCode(500, exception);
            }
        }
    }
}
