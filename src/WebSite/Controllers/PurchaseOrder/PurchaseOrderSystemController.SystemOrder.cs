/*
 * Handles posted edits to system purchase orders and their product lines, and feeds the contract
 * grid used when creating an order. The order edit builds the order's status, reason and address
 * from posted IDs, then sends one update. The product actions reload each posted line before
 * updating it. The service variant also copies the posted quantity and the contract's supplier
 * price onto the catalogue product. The shared auditLog is restamped with entity, update action
 * and user email before every service call, since one object serves all entities.
 */
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using WebSite.Models.Extender;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.PurchaseOrder
{
    public partial class PurchaseOrderSystemController : BaseController
    {
        [HttpPost]
        public async Task<IActionResult> PurchaseOrderSysCreateEdit(WebSite.Models.Extender.PurchaseOrderViewModel model)
        {

            var status = await _PurchaseOrderStatus.GetList(null);

            // Uses the first status flagged as default; if none is flagged, the order gets a null
            // status.
            model.Domain.PurchaseOrderStatus = status.Data.Where(a => a.PurchaseOrderStatusDefault).FirstOrDefault();

            // A missing address ID becomes Guid.Empty, so the address stub below always carries a
            // Guid.
            if (model.AddressID.Equals(null))
                model.AddressID = Guid.Empty;
            if (model.PurchaseOrderReasonID.Equals(null))
                model.PurchaseOrderReasonID = Guid.Empty;

            // Only the key is set, so the reason is referenced by ID rather than sent with its own
            // data.
            model.Domain.PurchaseOrderReason = new Galsavel.Milefen.Core.Domain.IFF.PurchaseOrderReason<System.Guid>() { 
                PurchaseOrderReasonID = model.PurchaseOrderReasonID };

            model.Domain.PurchaseOrderReasonComment = model.PurchaseOrderReasonComment;

            model.Domain.CustomerAddress = new Galsavel.Milefen.Core.Domain.Customer.CustomerAddress<System.Guid>()
            {
                CustomerAddressID = model.AddressID
            };

            try
            {
                auditLog.SetValues(auditLog, Entity.PurchaseOrderSystem, Action.Update, Fact.None, this.User.GetADUserEmail());
                await _service.Update(auditLog, model.Domain);
                return Json("ok");
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> e)
            {
                // Service faults reach the client as HTTP 505 with the fault message.
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                // Any other error still returns a normal JSON response, so the client must inspect
                // the body for Message instead of relying on status.
                return Json(new { e.Message });
            }
        }

        [HttpPost]
        public async Task<JsonResult> UpdateProductSystemOrder([DataSourceRequest]DataSourceRequest request, IEnumerable<Galsavel.Milefen.Core.Domain.PurchaseOrder.PurchaseOrderProduct<System.Guid>> model)
        {

            // Only the posted quantity is copied onto the stored line; other posted fields are
            // ignored.
            foreach (var item in model)
            {
                var product = await _serviceproduct.Get(auditLog, item.PurchaseOrderProductID);

                product.PurchaseOrderProductQuantity = item.PurchaseOrderProductQuantity;

                auditLog.SetValues(auditLog, Entity.PurchaseOrderProductSystem, Action.Update, Fact.None, this.User.GetADUserEmail());
                await _serviceproduct.Update(auditLog, product);
            }
            // The posted rows are echoed back so the Kendo grid can refresh.
            return Json(model);
        }

        [HttpPost]
        public async Task<JsonResult> UpdateProductSystemService([DataSourceRequest]DataSourceRequest request, IEnumerable<Galsavel.Milefen.Core.Domain.PurchaseOrder.PurchaseOrderProduct<System.Guid>> model)
        {

            foreach (var item in model)
            {
                var product = await _serviceproduct.Get(auditLog, item.PurchaseOrderProductID);

                auditLog.SetValues(auditLog, Entity.PurchaseOrderProductSystem, Action.Update, Fact.None, this.User.GetADUserEmail());
                await _serviceproduct.Update(auditLog, product);

                // The catalogue product records the posted quantity and the price from the stored
                // line's contract, reached through ContractProduct, BiddingOfferSupplier and
                // ProductSupplierProduct.
                var productgd = await _ProductService.Get(auditLog, item.Product.ProductID);
                productgd.LastQuantity = item.PurchaseOrderProductQuantity;
                productgd.LastPrice = product.ContractProduct.BiddingOfferSupplier.ProductSupplierProduct.Price;
                
                auditLog.SetValues(auditLog, Entity.Product, Action.Update, Fact.None, this.User.GetADUserEmail());
                await _ProductService.Update(auditLog, productgd);
            }
            return Json(model);
        }

        public async Task<IActionResult> PurchaseOrderSuppliderReadCreate([DataSourceRequest]DataSourceRequest request)
        {
            var result = await _ContractService.GetContractsforPurchaseOrderCreate(auditLog, null);
            // Kendo applies the request's paging, sorting and filtering to the returned contracts.
            return Json(result.Data.ToDataSourceResult(request));
        }
    }

}
