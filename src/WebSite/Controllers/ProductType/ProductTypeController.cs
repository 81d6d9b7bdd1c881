/*
 * Serves the product type maintenance screens: the full page, the grid partial and the edit
 * partial each load the current user's membership information for the electronic invoicing module
 * and the product type master view, a Kendo grid endpoint returns paged data, and the post and
 * delete endpoints write through the product type service. Every write first fills the shared
 * audit record with entity, action and user email, then passes it to the service. Service faults
 * become status 505 carrying only the message; other exceptions become status 500.
 */
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galsavel.Milefen.UI.Services.Contracts;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authentication;
using WebSite.Models.Extender;
using static Galsavel.Milefen.UI.WebAdmin.Infraestructure.IdentityExtensions;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;

namespace WebSite.Controllers.ProductType
{
    public class ProductTypeController : BaseController
    {
        private IProductTypeService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Built once in the constructor and reused by every write action; SetValues overwrites its
        /// action and user before each Add, Update or Delete, so the last call decides what is
        /// recorded.
        /// </summary>
        private AuditLog auditLog;
        AzureAdOptions azureAdOptions;

        public ProductTypeController(IProductTypeService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            this._service = service;
            this._serviceMemberShip = serviceMemberShip;

            // Created directly rather than injected, so each controller instance has its own grid
            // helper.
            this._GridInfraestructure = new GridInfraestructure();

            azureAdOptions = _AzureAdOptions.Value;

            // Guid.Parse throws if the configured CompanyID is missing or not a valid GUID, which
            // makes constructing the controller fail before any action runs.
            auditLog = new AuditLog
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = Galsavel.Milefen.Core.Audit.App.Intranet
            };
        }

        public async Task<IActionResult> Index()
        {
            try
            {
                var modelo = new ProductTypeViewModel();

                //Listas
                modelo.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.FacturaElectronica, Vistas.MaestroTipoProducto);

                return View(modelo);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // A 505 code marks a fault raised by the remote service, and only its message is
                // sent back.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Builds the same model as Index but renders it as a partial view, for embedding the grid
        /// in a page.
        /// </summary>
        public async Task<IActionResult> GridProductType()
        {
            try
            {
                var modelo = new ProductTypeViewModel();

                //Listas
                modelo.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.FacturaElectronica, Vistas.MaestroTipoProducto);

                return PartialView(modelo);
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
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            // Unlike the other actions this one has no try/catch, so any failure reaches the
            // framework's own error handling. The single column name here is handed to
            // CreateOptionsFromRequest together with the Kendo request.
            List<string> strings= new List<string>();
            strings.Add("ProductTypeName");
            var data = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, strings));
            // Data holds the current page and Total the overall count, which the Kendo grid needs
            // to size its pager.
            var result = new DataSourceResult()
            {
                Data = data.Data,
                Total = data.Total
            };

            return Json(result);
        }

        [HttpGet]
        public async Task<IActionResult> ProductTypeGet(Guid Id)
        {
            try
            {
                // If the service returns null, reading its fields below throws, and the general
                // catch turns that into a 500.
                var productType = await _service.Get(Id);

                ProductTypeViewModel modelo = new ProductTypeViewModel();

                //Listas
                modelo.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.FacturaElectronica, Vistas.MaestroTipoProducto);

                // Only the ID and name are copied into the view model.
                modelo.Domain = new ProductTypeModel
                {
                    ProductTypeID = productType.ProductTypeID,
                    ProductTypeName = productType.ProductTypeName

                };

                return PartialView(modelo);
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
        public async Task<IActionResult> ProductTypePost([FromBody] ProductTypeViewModel model)
        {
            try
            {
                // An invalid model returns 400 with the validation errors and calls no service.
                if (ModelState.IsValid)
                {
                    // A Domain ID equal to Guid.Empty takes the Add path; any other ID takes the
                    // Update path.
                    if (model.Domain.ProductTypeID == Guid.Empty)
                    {
                        //Esta variable llena los campos de auditoria con los datos personlaizados que desee compañia, acción, etc
                        auditLog.SetValues(auditLog,
                            Galsavel.Milefen.Core.Audit.Entity.FactorProductType,
                            Galsavel.Milefen.Core.Audit.Action.Add,
                            Galsavel.Milefen.Core.Audit.Fact.Empty,
                            User.GetADUserEmail());

                        var response = await _service.Add(auditLog, model.Domain);

                        // Writing the generated ID back means the returned JSON carries it, so a
                        // later post of the same model goes to Update instead of adding a second
                        // record.
                        model.Domain.ProductTypeID = response.ProductTypeID;
                    }
                    else
                    {
                        //Esta variable llena los campos de auditoria con los datos personlaizados que desee compañia, acción, etc
                        auditLog.SetValues(auditLog,
                            Galsavel.Milefen.Core.Audit.Entity.FactorProductType,
                            Galsavel.Milefen.Core.Audit.Action.Edit,
                            Galsavel.Milefen.Core.Audit.Fact.Empty,
                            User.GetADUserEmail());

                        await _service.Update(auditLog, model.Domain);
                    }

                    return Json(model);
                }
                else
                {
                    return BadRequest(ModelState);
                }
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
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // Only the ID is set; the other fields keep their defaults, so the service must
                // locate the record by ID alone.
                var model = new Galsavel.Milefen.Core.Domain.IFF.ProductType<Guid>
                {
                    ProductTypeID = Id
                };

                //Esta variable llena los campos de auditoria con los datos personlaizados que desee compañia, acción, etc
                auditLog.SetValues(auditLog,
                    Galsavel.Milefen.Core.Audit.Entity.FactorProductType,
                    Galsavel.Milefen.Core.Audit.Action.Delete,
                    Galsavel.Milefen.Core.Audit.Fact.Empty,
                    User.GetADUserEmail());
                await _service.Delete(auditLog, model);

                // On success the body is the JSON string "Ok".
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
