/*
 * Backs the purchase-order screens: each page action builds a PurchaseOrderViewModel, fills its
 * MemberShip from the membership service for the current user's role, this module and one view,
 * and returns a view or partial view. The create actions also read the status list and pick the
 * first status that carries a given flag. GetListProductByContract turns the chosen contract's
 * products into empty order lines for a Kendo grid and saves the supplier and contract IDs in
 * session. Every page action maps a service FaultException to status 505 with its message, and any
 * other exception to 500.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using WebSite.Models.Extender;

using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain;
using Microsoft.AspNetCore.Hosting;
using Newtonsoft.Json;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Domain.Company;

namespace WebSite.Controllers.PurchaseOrder
{
    public partial class PurchaseOrderSystemController : BaseController
    {
        #region IndexPurchaseOrder
        public async Task<IActionResult> IndexPurchaseOrder()
        {
            try
            {
                #region Crear Modelo
                PurchaseOrderViewModel model = new PurchaseOrderViewModel();
                // Membership data is looked up with the audit log, the user's directory role, the
                // module and this view, and the model is returned as a partial view.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchaseOrder, Vistas.PurchaseOrderIndex);
                #endregion
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException < System.ServiceModel.ExceptionDetail > f)
            {
                // This catch must stay above the general Exception catch, since C# rejects a
                // specific catch placed after one that already covers it.
                return StatusCode(505, f.Message);
            }
            catch (Exception e)
            {
                // The exception object itself, not just its message, becomes the response body.
                return StatusCode(500, e);
            }
        }
        #endregion

        #region CreatePurchaseOrderForOption1

        public async Task<IActionResult> CreatePurchaseOrderForOption1()
        {
            try
            {
                #region Obtenemos Valores Iniciales
                var PurchaseOrderCreatedID = await _PurchaseOrderStatusService.GetList();

                #endregion

                #region Crear Modelo
                PurchaseOrderViewModel model = new PurchaseOrderViewModel();
                // The new order starts with the first status flagged as default; if no status has
                // that flag, FirstOrDefault gives null and the status is left null.
                model.Domain = new PurchaseOrderModel() { PurchaseOrderStatus = PurchaseOrderCreatedID.Data.Where(cs => cs.PurchaseOrderStatusDefault).FirstOrDefault() };
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchaseOrder, Vistas.PurchaseOrderNew);
                #endregion
                return View(model);
            }
            #region Errores Try Catch

            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> f)
            {
                return StatusCode(505, f.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }

            #endregion
        }

        #endregion

        #region CreatePurchaseOrderForOption3
        public async Task<IActionResult> CreatePurchaseOrderForOption3()
        {
            try
            {
                #region Obtenemos Valores Iniciales
                var PurchaseOrderStatusID = await _PurchaseOrderStatusService.GetList();
                #endregion

                #region Crear Modelo
                PurchaseOrderViewModel model = new PurchaseOrderViewModel();
                // SendedID takes the ID of the first status flagged as partially sent; if none is
                // flagged, FirstOrDefault returns null, reading its ID throws, and the general
                // catch answers 500.
                model.SendedID = PurchaseOrderStatusID.Data.Where(cs => cs.PurchaseOrderStatusPartialSended).FirstOrDefault().PurchaseOrderStatusID;
                #endregion
                return View(model);
            }
            #region Errores Try Catch

            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> f)
            {
                return StatusCode(505, f.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }

            #endregion
        }
        #endregion

        #region CreatePurchaseOrderForOption1PartiesInformation

        public async Task<IActionResult> CreatePurchaseOrderForOption1PartiesInformation()
        {
            try
            {
                #region Crear Modelo
                PurchaseOrderViewModel model = new PurchaseOrderViewModel();
                var PurchaseOrderStatusID = await _PurchaseOrderStatusService.GetList();
                // Same lookup as above, but for the status flagged as created; an empty match also
                // ends in a 500.
                model.PurchaseOrderStatusID = PurchaseOrderStatusID.Data.Where(cs => cs.PurchaseOrderStatusCreated).FirstOrDefault().PurchaseOrderStatusID;
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchaseOrder, Vistas.PurchaseOrderPartiesInformation);

                // Only the first company the service returns is used to decide whether the
                // logistic-operator option is shown.
                var companyResult = await _CompanyService.GetFirst(auditLog);
                Company<Guid> company;
                company = companyResult;

                // LogisticOperator is only ever set to true here, so it keeps the view model's
                // default for other company types; a null company or company type throws and ends
                // in a 500.
                if (company.CompanyType.CompanyTypeLogisticOperator)
                {
                    model.LogisticOperator = true;
                }


                #endregion
                return View(model);
            }
            #region Errores Try Catch

            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> f)
            {
                return StatusCode(505, f.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }

            #endregion
        }

        #endregion

        #region Edit
        public async Task<IActionResult> Edit()
        {
            try
            {
                #region Crear Modelo
                PurchaseOrderViewModel model = new PurchaseOrderViewModel();
                // Edit loads membership for the Edit view only and passes no order data to the
                // partial view.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchaseOrder, Vistas.Edit);
                #endregion
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> f)
            {
                return StatusCode(505, f.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }
        #endregion

        #region GetListProductByContract
        public async Task<IActionResult> GetListProductByContract([DataSourceRequest]DataSourceRequest request, Guid SupplierID, Guid ContractID)
        {
            // Contract products are filtered by supplier, contract and the fixed "PurchaseOrder"
            // value; this action has no try/catch, so service errors propagate.
            var ContractProductList = await _servicecontractproduct.GetListByOtherValues(auditLog, SupplierID, ContractID, "PurchaseOrder");
            // The chosen contract and supplier are kept for the template and spreadsheet actions,
            // which read them from session.
            HttpContext.Session.SetString("SupplierID", SupplierID.ToString());
            HttpContext.Session.SetString("ContractID", ContractID.ToString());

            List<PurchaseOrderProduct<Guid>> purchaseOrderProducts = new List<PurchaseOrderProduct<Guid>>();
            // Each contract product becomes an order line: a contract quantity of 50 gives an
            // available quantity of 50 and an ordered quantity of 0, with the contract comment
            // copied.
            foreach (var item in ContractProductList.Data)
            {
                PurchaseOrderProduct<Guid> purchaseOrderProduct = new PurchaseOrderProduct<Guid>();
                purchaseOrderProduct.Product = item.Product;
                purchaseOrderProduct.PurchaseOrderProductQuantityAvailable = item.ContractProductQuantity;
                purchaseOrderProduct.PurchaseOrderProductQuantity = 0;
                purchaseOrderProduct.PurchaseOrderProductComment = item.ContractProductComment;
                purchaseOrderProduct.ContractProduct = item;
                purchaseOrderProducts.Add(purchaseOrderProduct);
            }
            // The grid's paging, sorting and filtering from the request are applied to the
            // in-memory list before it is serialized as JSON.
            var result = purchaseOrderProducts.ToDataSourceResult(request);
            return Json(result);
        }
        #endregion
    }
}
