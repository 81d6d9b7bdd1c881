/*
 * Serves the payment condition screens and the JSON endpoints behind them, passing all data work
 * to IPaymentConditionService and the role lookup to IDomainObjectRoleService. Index and
 * GridPaymentCondition render views with role membership info. PaymentConditionGet loads one
 * record into a partial view. PaymentConditionPost adds or updates depending on whether an ID is
 * set, and Delete removes by ID. GetList feeds a Kendo grid with a page of data and a total. One
 * AuditLog, built in the constructor, is shared by every action, and SetValues stamps it before
 * each add, edit or delete.
 */
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Modules = Galsavel.Milefen.Core.Data.Modulos;
using Views = Galsavel.Milefen.Core.Data.Vistas;
using WebAdminEntities = Galsavel.Milefen.Core.Audit.Entity;
using Actions = Galsavel.Milefen.Core.Audit.Action;
using Facts = Galsavel.Milefen.Core.Audit.Fact;
using WebSite.Models.Extender;

using Microsoft.AspNetCore.Authentication;
using System.ServiceModel;

namespace WebSite.Controllers.PaymentCondition
{
    public class PaymentConditionController : BaseController
    {
        private IPaymentConditionService _service;
        private IDomainObjectRoleService _serviceMemberShip;

        GridInfraestructure _GridInfraestructure;

        /// <summary>
        /// Read actions pass this log as built, while write actions first overwrite its entity,
        /// action, fact and user email through SetValues.
        /// </summary>
        private AuditLog auditLog;
        AzureAdOptions azureAdOptions;
        public PaymentConditionController(IPaymentConditionService service, IDomainObjectRoleService serviceMemberShip
             , IOptions<AzureAdOptions> _AzureAdOptions)
        {
            this._service = service;
            this._serviceMemberShip = serviceMemberShip;
            this._GridInfraestructure = new GridInfraestructure();
            this.azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is missing or not a GUID, so the
            // controller cannot be created at all in that case.
            this.auditLog = new AuditLog() { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = App.ApplicationSystemAdministration };
        }

        #region Actions to load pages
        public async Task<IActionResult> Index()
        {
            try
            {
                PaymentConditionViewModel model = new PaymentConditionViewModel();
                // Membership is looked up from the user's AD role plus the Collection module and
                // this page's view key, and is handed to the view on the model.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modules.Collection, Views.PaymentConditionIndex);
                return View(model);
            }
            catch (FaultException<ExceptionDetail> exDetail)
            {
                // The fault handler must come before the general Exception handler because
                // FaultException derives from Exception. Service faults are told apart from other
                // errors by status 505, and only the message is sent.
                return StatusCode(505, exDetail.Message);
            }
            catch (Exception ex)
            {
                // The exception object itself becomes the 500 response body.
                return StatusCode(500, ex);
            }
        }
        public async Task<IActionResult> GridPaymentCondition()
        {
            try
            {
                PaymentConditionViewModel model = new PaymentConditionViewModel();
                // The grid partial uses its own view key, so its membership info can differ from
                // the index page.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modules.Collection, Views.PaymentConditionGrid);
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> exDetail)
            {
                return StatusCode(505, exDetail.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
        [HttpGet]
        public async Task<IActionResult> PaymentConditionGet(Guid Id)
        {
            try
            {
                // Only the ID and name from the fetched record are copied into the domain model
                // shown in the form.
                var result = await _service.Get(Id);
                PaymentConditionViewModel model = new PaymentConditionViewModel();
                // The edit form reuses the PaymentConditionNew view key, so adding and editing get
                // the same membership info.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modules.Collection, Views.PaymentConditionNew);
                model.Domain = new PaymentConditionModel
                {
                    PaymentConditionID = result.PaymentConditionID,
                    PaymentConditionName = result.PaymentConditionName
                };
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> exDetail)
            {
                return StatusCode(505, exDetail.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> PaymentConditionPost([FromBody] PaymentConditionViewModel model)
        {
            try
            {
                // If validation fails, nothing reaches the service and the validation errors are
                // returned with status 400.
                if (ModelState.IsValid)
                {
                    // An empty ID marks a new record, so it is added. Any other ID is treated as
                    // an existing record and updated.
                    if (model.Domain.PaymentConditionID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, WebAdminEntities.PaymentCondition, Actions.Add, Facts.Unspecified, User.GetADUserEmail());
                        // The ID assigned by Add is written back, so the JSON reply carries it and
                        // a later post of the same model becomes an update.
                        model.Domain.PaymentConditionID = (await _service.Add(auditLog, model.Domain)).PaymentConditionID;

                    }
                    else
                    {
                        auditLog.SetValues(auditLog, WebAdminEntities.PaymentCondition, Actions.Edit, Facts.Unspecified, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }
                    return Json(model);
                }
                else
                {
                    return BadRequest(ModelState);
                }
            }
            catch (FaultException<ExceptionDetail> exDetail)
            {
                return StatusCode(505, exDetail.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            // Only the ID is set, because the delete call needs nothing else to identify the
            // record.
            var data = new Galsavel.Milefen.Core.Domain.IFF.PaymentCondition<Guid>()
            {
                PaymentConditionID = Id
            };

            try
            {
                auditLog.SetValues(auditLog, WebAdminEntities.PaymentCondition, Actions.Delete, Facts.Unspecified, User.GetADUserEmail());
                await _service.Delete(auditLog, data);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
            // "Ok" is returned only when the delete call completes without throwing.
            return Json("Ok");
        }

        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest]DataSourceRequest request)
        {
            // PaymentConditionName is the only property name passed, together with the Kendo
            // request, to CreateOptionsFromRequest.
            var properties = new List<string>();
            properties.Add(nameof(Galsavel.Milefen.Core.Domain.IFF.PaymentCondition<Guid>.PaymentConditionName));

            // Invoking the service    

            var paymentConditionPaged = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, properties));

            // Data and Total are wrapped in the shape the Kendo grid reads for paging. This action
            // has no try block, so a service failure here goes to the framework's error handling.
            var dt = new DataSourceResult
            {
                Data = paymentConditionPaged.Data,
                Total = paymentConditionPaged.Total
            };

            return Json(dt);
        }
        #endregion
    }
}
