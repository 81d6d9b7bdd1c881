/*
 * Serves payment-method pages and data as an MVC controller. Index and GridPaymentMethod return
 * views carrying the caller's permissions for a view key, PaymentMethodGet loads one record into
 * an edit partial, PaymentMethodPost adds or updates it, Delete removes it and GetList feeds a
 * Kendo grid. Before every write, the shared audit record is stamped with entity, action, outcome
 * and the user's e-mail, then passed to the payment-method service. Permissions come from the
 * membership service, keyed by the user's directory role plus a module and a view. Service faults
 * become status 505 with the fault message, and other exceptions become status 500, except in
 * GetList, which has no handler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Galsavel;
using Kendo.Mvc.Extensions;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.Core.Domain.IFF;
using WebSite.Models.Extender;
using System.ServiceModel;
using Microsoft.Extensions.Options;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Galsavel.Milefen.Core.Data;
using System.Security.Claims;
using Galsavel.Milefen.Core.Domain.Membership;

namespace WebSite.Controllers.PaymentMethod
{
    public class PaymentMethodController : BaseController
    {
        #region Constructores


        private IPaymentMethodService _service;
        private IDomainObjectRoleService _serviceMemberShip;

        /// <summary>
        /// Created per controller instance, and used only by GetList to turn Kendo grid requests
        /// into service query options.
        /// </summary>
        private Galsavel.Milefen.UI.WebAdmin.Infraestructure.GridInfraestructure _GridInfraestructure;
        private Galsavel.Milefen.Core.Audit.AuditLog auditLog;
        private AzureAdOptions azureAdOptions;

        public PaymentMethodController(
            IPaymentMethodService service,
            IDomainObjectRoleService serviceMemberShip,
            IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new Galsavel.Milefen.UI.WebAdmin.Infraestructure.GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // CompanyID from the options must parse as a Guid or Guid.Parse throws and the
            // controller cannot be built; this one audit object is overwritten by SetValues before
            // each write.
            auditLog = new Galsavel.Milefen.Core.Audit.AuditLog() { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = Galsavel.Milefen.Core.Audit.App.Default };
            }



        #endregion
        #region Acciones

        [HttpGet]
        public async Task<IActionResult> PaymentMethodGet(Guid Id)
        {
            try
            {
                Galsavel.Milefen.Core.Domain.IFF.PaymentMethod<Guid> paymentMethod;
                // If the service returns null, reading its fields below throws and the general
                // catch answers 500.
                paymentMethod = await _service.Get(Id);

                var model = new PaymentMethodViewModel();

                // Uses the create view's permission key, so the edit partial shares its
                // permissions with the create form.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Default, Vistas.Domain_Configuration_PaymentMethodCreate);
                model.Domain = new PaymentMethodModel
                {
                    PaymentMethodID = paymentMethod.PaymentMethodID,
                    PaymentMethodName = paymentMethod.PaymentMethodName,
                    PaymentMethodWeight = paymentMethod.PaymentMethodWeight
                };

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex) { return StatusCode(505, ex.Message); }
            catch (Exception ex) { return StatusCode(500, ex); }

        }

        [HttpPost]
        public async Task<IActionResult> PaymentMethodPost([FromBody]PaymentMethodViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // An empty Guid, which is also what binding leaves when the client omits the
                    // ID, selects Add; any other ID is sent to Update as an existing record.
                    if (model.Domain.PaymentMethodID == System.Guid.Empty)
                    {
                        this.auditLog.SetValues(
                            this.auditLog,
                            Galsavel.Milefen.Core.Audit.Entity.PaymentMethod,
                            Galsavel.Milefen.Core.Audit.Action.Save,
                            Galsavel.Milefen.Core.Audit.Fact.OK,
                           User.GetADUserEmail()
                        );
                        var part = await _service.Add(this.auditLog, (Galsavel.Milefen.Core.Domain.IFF.PaymentMethod<Guid>)model.Domain);
                        // Copies the service-assigned ID into the model, so the JSON reply carries
                        // it and a later post of the same model takes the update branch.
                        model.Domain.PaymentMethodID = part.PaymentMethodID;
                    }
                    else
                    {
                        this.auditLog.SetValues(
                            this.auditLog,
                            Galsavel.Milefen.Core.Audit.Entity.PaymentMethod,
                            Galsavel.Milefen.Core.Audit.Action.Update,
                            Galsavel.Milefen.Core.Audit.Fact.OK,
                             User.GetADUserEmail()
                        );
                        await _service.Update(this.auditLog, (Galsavel.Milefen.Core.Domain.IFF.PaymentMethod<Guid>)model.Domain);
                    }
                    // Echoes the posted model, including any new ID, as JSON.
                    return Json(model);
                }
                // Invalid input returns 400 with the validation errors, before the audit record or
                // service is touched.
                return BadRequest(ModelState);
            }
            catch (FaultException<ExceptionDetail> ex) { return StatusCode(505, ex.Message); }
            catch (Exception ex) { return StatusCode(500, ex); }
        }

        public async Task<IActionResult> Index()
        {
            try
            {
                var model = new PaymentMethodViewModel();

                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Default, Vistas.Domain_Configuration_PaymentMethod);

                return View(model);
            }
            catch (FaultException<ExceptionDetail> ex) { return StatusCode(505, ex.Message); }
            catch (Exception ex) { return StatusCode(500, ex); }
        }

        /// <summary>
        /// Uses its own permission key, separate from Index and the edit form.
        /// </summary>
        public async Task<IActionResult> GridPaymentMethod()
        {
            try
            {
                var model = new PaymentMethodViewModel();

                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Default, Vistas.Domain_Configuration_PaymentMethodGrid);

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex) { return StatusCode(505, ex.Message); }
            catch (Exception ex) { return StatusCode(500, ex); }
        }

        /// <summary>
        /// Kendo binds paging, sorting and filtering into the request; with no try/catch, service
        /// errors reach the framework's own error handling.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest]DataSourceRequest request)
        {
            // Only these two columns are passed as selectable fields when the grid request is
            // converted into service options.
            var selectable = new List<string>();
            selectable.Add("PaymentMethodName");
            selectable.Add("PaymentMethodWeight");

            var result = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, selectable));
            // Repackages the service's page of rows and its total count into the shape Kendo's
            // data source reads; the grid's pager uses Total.
            var gridResult = new DataSourceResult() { Data = result.Data, Total = result.Total };

            return Json(gridResult);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // Only the ID is set, so the service receives an object that merely identifies the
                // record to delete.
                var obj = new Galsavel.Milefen.Core.Domain.IFF.PaymentMethod<Guid>() { PaymentMethodID = Id };

                this.auditLog.SetValues(
                            this.auditLog,
                            Galsavel.Milefen.Core.Audit.Entity.PaymentMethod,
                            Galsavel.Milefen.Core.Audit.Action.Delete,
                            Galsavel.Milefen.Core.Audit.Fact.OK,
                            User.GetADUserEmail()
                        );

                await _service.Delete(this.auditLog, obj);
                // Success returns the string "Ok" serialized as JSON.
                return Json("Ok");
            }
            catch (FaultException<ExceptionDetail> ex) { return StatusCode(505, ex.Message); }
            catch (Exception ex) { return StatusCode(500, ex); }
        }


        #endregion        
    }
}
