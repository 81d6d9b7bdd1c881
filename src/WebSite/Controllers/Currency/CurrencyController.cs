/*
 * Serves the currency screens of the IFF module: a full page, a grid partial and an edit-form
 * partial, plus JSON endpoints that read, save, list and delete currencies through
 * ICurrencyService. Each view action asks IDomainObjectRoleService for membership information for
 * its own view key, using the caller's AD role, and attaches it to a CurrencyViewModel. Each write
 * action calls SetValues on the shared auditLog field with the entity, action, fact and the user's
 * email before passing it to the service. FaultException<ExceptionDetail> surfaces as status 505
 * with its message, except in GetList, and any other exception becomes status 500.
 */
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using WebSite.Models.Extender;
using Action = Galsavel.Milefen.Core.Audit.Action;
using Core = Galsavel.Milefen.Core;

namespace WebSite.Controllers.Currency
{
    public class CurrencyController : BaseController
    {

        private readonly ICurrencyService _service;
        private readonly IDomainObjectRoleService _serviceMemberShip;
        private readonly GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Created once per controller instance and used by every action: the write actions call
        /// SetValues on it before their service call, and the view actions pass it as it stands.
        /// </summary>
        private AuditLog auditLog;
        private readonly AzureAdOptions azureAdOptions;


        /// <summary>
        /// Guid.Parse throws if the configured CompanyID is not a valid GUID, so the controller
        /// cannot be built without that setting.
        /// </summary>
        public CurrencyController(ICurrencyService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            auditLog = new AuditLog()
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.IFF
            };

        }

        [HttpGet]
        public async Task<IActionResult> CurrencyGet(Guid Id)
        {
            try
            {
                var result = await _service.Get(Id);
                CurrencyViewModel model = new CurrencyViewModel();

                // Only ID, name and code are copied into the form model; a null service result
                // would throw here and end as status 500.
                model.Domain = new CurrencyModel { CurrencyID = result.CurrencyID, CurrencyName = result.CurrencyName, CurrencyCode = result.CurrencyCode };
                // The form uses the Currency_FormulaEditor view key, while Index and GridCurrency
                // use Currency_List and Currency_Grid.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.IFF, Core.Data.Vistas.Currency_FormulaEditor);                
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // The client gets only the fault message here, while the general branch below
                // returns the whole exception object as the body.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> CurrencyPost([FromBody] CurrencyViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // An empty ID marks a new currency: a form posted with Guid.Empty goes to Add,
                    // and any other ID goes to Update.
                    if (model.Domain.CurrencyID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.Currency, Action.ADD, Fact.OK, User.GetADUserEmail());
                        var result = await _service.Add(auditLog, model.Domain);
                        // The service-assigned ID is copied back so the JSON returned to the
                        // client carries it, and a later post of the same model takes the update
                        // path.
                        model.Domain.CurrencyID = result.CurrencyID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.Currency, Action.UPD, Fact.OK, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }
                    // On update the model is returned exactly as posted.
                    return Json(model);
                }
                else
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

        public async Task<IActionResult> Index()
        {
            try
            {
                CurrencyViewModel model = new CurrencyViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.IFF, Core.Data.Vistas.Currency_List);                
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

        public async Task<IActionResult> GridCurrency()
        {
            try
            {
                CurrencyViewModel model = new CurrencyViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.IFF, Core.Data.Vistas.Currency_Grid);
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
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            try
            {
                // These field names go to the grid helper together with the Kendo request when the
                // query options for the service are built.
                List<String> Filters = new List<string>();
                Filters.Add("CurrencyCode");
                Filters.Add("CurrencyName");
                var result = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, Filters));

                // Wraps the page of rows and the total count in the shape the Kendo grid data
                // source reads.
                DataSourceResult dataSourceResult = new DataSourceResult
                {
                    Data = result.Data,
                    Total = result.Total,
                };

                return Json(dataSourceResult);
            }
            catch (Exception ex)
            {
                // This action has no separate fault branch, so service faults also return 500
                // here.
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // Only the ID is set, and the other fields keep their defaults; the service gets
                // just enough to identify the row.
                Currency<Guid> row = new Currency<Guid> { CurrencyID = Id };
                auditLog.SetValues(auditLog, Entity.Currency, Action.DEL, Fact.OK, User.GetADUserEmail());
                await _service.Delete(auditLog, row);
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
