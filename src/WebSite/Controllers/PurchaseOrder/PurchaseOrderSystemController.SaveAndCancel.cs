/*
 * These actions serve the purchase-order screens and save order changes through the order service.
 * CreateEdit, List and UpdateList return partial views, each carrying membership information for
 * one module view. Save builds and adds a new order, and Cancel reloads an order, gives it the
 * cancel status and updates it. UpdateList stores the chosen orders in session under
 * "ListofPurchaseOrder", and ConfirmationModal later reads that entry, empties it and sends the
 * list for confirmation, so UpdateList must run first. Every action maps a service FaultException
 * to status 505 with its message and any other exception caught inside its try block to 500.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.UI.WebAdmin.Models;
using Microsoft.Extensions.Configuration;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Models.Extender;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Newtonsoft.Json;
using ExcelDataReader;
using Galsavel.Milefen.Core.Domain.IFF;
using System.Text;
using Microsoft.Extensions.Caching.Memory;
using Galsavel.Milefen.Core.Infrastructure;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.Data;


namespace WebSite.Controllers.PurchaseOrder
{
    /// <summary>
    /// 1, Administración de sistema
    /// </summary>
    public partial class PurchaseOrderSystemController : BaseController
    {
        /// <summary>
        /// The Id only seeds Domain.PurchaseOrderID; the view receives membership information for
        /// the data-entry view.
        /// </summary>
        public async System.Threading.Tasks.Task<IActionResult> CreateEdit(Guid Id)
        {
            try
            {

                PurchaseOrderViewModel model = new PurchaseOrderViewModel
                {
                    Domain = new PurchaseOrderModel { PurchaseOrderID = Id },
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Galsavel.Milefen.Core.Data.Modulos.PurchaseOrder, Galsavel.Milefen.Core.Data.Vistas.PurchaseOrder_DataEntry, null)
                };
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fe)
            {
                // 505 carries only the fault message, while the generic handler below returns the
                // exception object itself as the 500 body.
                return StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// 2, Lista de ordenes de compra
        /// </summary>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<IActionResult> List()
        {
            try
            {
                // Builds an empty view model whose only content is the membership information for
                // the confirm view.
                var model = new PurchaseOrderViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Galsavel.Milefen.Core.Data.Modulos.PurchaseOrder, Galsavel.Milefen.Core.Data.Vistas.PurchaseOrder_Confirm, null);
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fe)
            {
                return StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// 3, Save nueva orden de compra
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<IActionResult> Save(PurchaseOrderViewModel model)
        {
            // The domain is filled in before the try, so a failure in these service calls leaves
            // the action without the 505 or 500 mapping below.
            model.Domain.Contract = new Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>() { ContractID = model.ContractID };
            var statusList = await _PurchaseOrderStatus.GetList(null);
            // Takes the first status flagged as default; if no status has that flag, the order
            // gets a null status.
            model.Domain.PurchaseOrderStatus = statusList.Data.Where(pos => pos.PurchaseOrderStatusDefault).FirstOrDefault();
            model.Domain.ListPurchaseOrderProduct = model.ListPurchaseOrderProduct;
            var company = await _CompanyService.GetFirst(auditLog);
            // Only a logistic-operator company keeps the posted AddressID; any other company type
            // stores Guid.Empty as the customer address.
            if (company.CompanyType.CompanyTypeLogisticOperator)
            {
                model.Domain.CustomerAddress = new Galsavel.Milefen.Core.Domain.Customer.CustomerAddress<Guid>() { CustomerAddressID = model.AddressID };
            }
            else
            {                    
                model.Domain.CustomerAddress = new Galsavel.Milefen.Core.Domain.Customer.CustomerAddress<Guid>() { CustomerAddressID = System.Guid.Empty };
            }
                            
            // The key is generated here, so any PurchaseOrderID posted by the client is
            // overwritten.
            var ID = Guid.NewGuid();
            model.Domain.PurchaseOrderID = ID;
            model.Domain.Identifier = User.GetADIdentifier();
            try
            {
                var item = new PurchaseOrder<Guid>();
                // Validation is checked after the domain is populated; an invalid model returns
                // 400 with the ModelState and nothing is added.
                if (ModelState.IsValid)
                {
                    auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.PurchaseOrderSystem, Galsavel.Milefen.Core.Audit.Action.Create, Galsavel.Milefen.Core.Audit.Fact.None, User.GetADUserEmail());
                    // The audit entry is set to Create just before the add so the service call is
                    // logged under that action.
                    item = await _service.Add(auditLog, model.Domain);
                }
                else
                {
                    return BadRequest(ModelState);
                }
                // The added item is not returned; the client only receives the string "OK".
                return Json("OK");
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fe)
            {
                return StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// 9, Actualiza la session de en base
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<IActionResult> UpdateList(PurchaseOrderViewModel model)
        {
            try
            {
                // The first option's PurchaseOrderID loads the order that supplies BiddingID; an
                // empty ListOptions makes FirstOrDefault return null and the lookup throws, ending
                // in 500.
                var po = await _service.Get(auditLog, model.ListOptions.FirstOrDefault().PurchaseOrderID);
                model.BiddingID = po.Contract.Bidding.BiddingID;
                // The whole option list is serialized to session for ConfirmationModal, replacing
                // any earlier selection.
                HttpContext.Session.SetString("ListofPurchaseOrder", JsonConvert.SerializeObject(model.ListOptions));
                // Membership information for this view is fetched after the session write, so the
                // list is already stored even if this call fails.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Galsavel.Milefen.Core.Data.Modulos.PurchaseOrder, Galsavel.Milefen.Core.Data.Vistas.PurchaseOrder_PaymentConditions, null);
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fe)
            {
                return StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// 14. Guardar cancelado
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<IActionResult> Cancel(PurchaseOrderViewModel model)
        {
            // Status lookup and order load happen outside the try, so their failures are not
            // mapped to 505 or 500.
            var statusList = await _PurchaseOrderStatusService.GetList(null);
            var data = await _service.Get(auditLog, model.Domain.PurchaseOrderID);
            // The first status flagged as cancel replaces the current one, and the posted reason
            // is copied onto the stored order.
            data.PurchaseOrderStatus = statusList.Data.Where(s => s.PurchaseOrderStatusCancel).FirstOrDefault();
            data.PurchaseOrderStatusReason = model.Domain.PurchaseOrderStatusReason;
            try
            {
                // With an invalid model the update is skipped, yet the posted model is still
                // returned as JSON.
                if (ModelState.IsValid)
                {
                    auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.PurchaseOrderSystem, Galsavel.Milefen.Core.Audit.Action.Update, Galsavel.Milefen.Core.Audit.Fact.None, User.GetADUserEmail());
                    await _service.Update(auditLog, data);
                }
                return Json(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fe)
            {
                return StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// 16. mostrar modal de confirmación de orden de compra
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<IActionResult> ConfirmationModal(PurchaseOrderViewModel model)
        {
            try
            {
                if (model.AddressID.Equals(null))
                {
                    model.AddressID = Guid.Empty;
                }
                if (model.PurchaseOrderReasonID.Equals(null))
                {
                    model.PurchaseOrderReasonID = Guid.Empty;
                }
                // Reads the list that UpdateList stored; if the session has no such entry,
                // deserialization of the null value throws and the action returns 500.
                var ListPurchaseOrderViews = JsonConvert.DeserializeObject<List<PurchaseOrder<Guid>>>(HttpContext.Session.GetString("ListofPurchaseOrder"));
                // Emptying the entry means the stored list is consumed by one confirmation.
                HttpContext.Session.SetString("ListofPurchaseOrder", string.Empty);
                // The audit entry is marked as an update with the Confirmation fact before the
                // service call.
                auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.PurchaseOrderSystem, Galsavel.Milefen.Core.Audit.Action.Update, Galsavel.Milefen.Core.Audit.Fact.Confirmation, User.GetADUserEmail());
                // The deserialized list passes through CreateXMLPurchaseOrder, then goes to the
                // service with the address, reason ID and reason comment from the posted model.
                _service.ConfirmPurchaseOrder(auditLog, CreateXMLPurchaseOrder(ListPurchaseOrderViews), model.AddressID, model.PurchaseOrderReasonID, model.PurchaseOrderReasonComment);
                return Json(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> fe)
            {
                return StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
    }
}
