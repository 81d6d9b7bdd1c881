/*
 * Serves JSON for Kendo grids that list purchase orders and their products, and handles two update
 * actions. Some grid actions pass the Kendo request and a list of column names to
 * _GridInfraestructure.CreateOptionsFromRequest, then wrap the service's Data and Total in a
 * DataSourceResult. Others fetch the full list and let Kendo's ToDataSourceResult page, sort and
 * filter it in memory. The update actions call auditLog.SetValues before the service's Update, so
 * the audit entry records the entity, the action and the user's email.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Kendo.Mvc.UI;
using Kendo.Mvc.Extensions;

using Galsavel.Milefen.Core.Audit;

using WebSite.Models.Extender;

using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Infrastructure;
using OfficeOpenXml;

using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Domain.Contract;
using System.ServiceModel;
using Galsavel.Milefen.Core.Domain.IFF;

using AuditEntity = Galsavel.Milefen.Core.Audit.Entity;
using AuditAction = Galsavel.Milefen.Core.Audit.Action;
using AuditFact = Galsavel.Milefen.Core.Audit.Fact;

namespace WebSite.Controllers.PurchaseOrder
{
    public partial class PurchaseOrderSystemController : BaseController
    {
		//PurchaseOrderSystem

		public async Task<IActionResult> ListByParentIdGrid(Guid PurchaseOrderID,[DataSourceRequest]DataSourceRequest request)
		{
            // These column names are handed with the grid request to CreateOptionsFromRequest,
            // which builds the options object the service receives.
            var acceptedHeaders = new List<string>()
			{
                "ProductSKU",
                "ProductName",
                "Price",
                "TotalPrice",
            };

			var allResults = await _serviceproduct.GetListParent(auditLog, PurchaseOrderID, _GridInfraestructure.CreateOptionsFromRequest(request, acceptedHeaders));
			// Total comes from the service, not from Data's count, so the grid's pager can show
			// the full row count when Data holds only one page.
			var dataSourceResult = new DataSourceResult()
			{
                Data =  allResults.Data,
				Total = allResults.Total
			};

			return Json(dataSourceResult);
		}

        public async Task<IActionResult> ListProductSerialByParentIdGrid(Guid PurchaseOrderID, [DataSourceRequest]DataSourceRequest request)
        {
            // This makes the same service call as ListByParentIdGrid, but Price and TotalPrice are
            // left out of the column names.
            var acceptedHeaders = new List<string>()
            {
                "ProductSKU",
                "ProductName"
            };

            var allResults = await _serviceproduct.GetListParent(auditLog, PurchaseOrderID, _GridInfraestructure.CreateOptionsFromRequest(request, acceptedHeaders));
            var dataSourceResult = new DataSourceResult()
            {
                Data = allResults.Data,
                Total = allResults.Total
            };

            return Json(dataSourceResult);
        }

        public async Task<IActionResult> ListProductByPurchaseOrderID(Guid PurchaseOrderID, [DataSourceRequest]DataSourceRequest request)
        {
            // Options are null, so the whole list is loaded, and ToDataSourceResult applies the
            // grid's paging, sorting and filtering in memory.
            var gridResults = await _purchaseOrderProductDetailService.GetListByIdOptionTwo(auditLog, PurchaseOrderID, null);
            return Json(gridResults.Data.ToDataSourceResult(request));
        }

        public async Task<IActionResult> ListProductPaginadoByPurchaseOrderID(Guid PurchaseOrderID, [DataSourceRequest]DataSourceRequest request)
        {
            // Despite the name, this uses the same in-memory pattern: options are null and Kendo
            // pages the full result.
            var gridResults = await _purchaseOrderProductDetailService.GetListPaginadoById(auditLog, PurchaseOrderID, null);
            return Json(gridResults.Data.ToDataSourceResult(request));
        }

        public async Task<IActionResult> ListByGetParenIdGrid(Guid PurchaseOrderStatusID, [DataSourceRequest]DataSourceRequest request)
        {
            var acceptedHeaders = new List<string>()
            {
                "PurchaseOrderCode",
                "PurchaseOrderName",
                "ContractCode",
                "SupplierName",
                "PurchaseOrderStatusName"
            };

            // Filters by status ID through _service, where the product grids above use
            // _serviceproduct.
            var allResults = await _service.GetListParent(auditLog, PurchaseOrderStatusID, _GridInfraestructure.CreateOptionsFromRequest(request, acceptedHeaders));
            var dataSourceResult = new DataSourceResult()
            {
                Data = allResults.Data,
                Total = allResults.Total
            };

            return Json(dataSourceResult);
        }

        public async Task<IActionResult> ApproveBillsDischarged(PurchaseOrderViewModel model) 
        {
            try
            {
                var purchaseOrderDomain = await _service.Get(auditLog, model.Domain.PurchaseOrderID);

                // All statuses are loaded and the one whose Value equals the enum's name is
                // picked. If none matches, FirstOrDefault gives null, the next lines throw, and
                // the general catch returns that exception as JSON.
                var purchaseOrderStatusDomain = await _PurchaseOrderStatus.GetList(null);

                var purchaseOrderCompleteStatus = purchaseOrderStatusDomain.Data.Where(x => (x.Value == PurchaseOrderStateEnum.ApprovedBillsDischarged.ToString())).FirstOrDefault();

                purchaseOrderDomain.PurchaseOrderStatusName = purchaseOrderCompleteStatus.Value;
                purchaseOrderDomain.PurchaseOrderStatusID = purchaseOrderCompleteStatus.PurchaseOrderStatusID;

                // The status is set before this check. When ModelState is invalid, Update is
                // skipped but the same JSON response is still returned.
                if (ModelState.IsValid)
                {
                    // Must run before Update so the entry records PurchaseOrderSystem, Update, Web
                    // and the user's email.
                    auditLog.SetValues(auditLog, AuditEntity.PurchaseOrderSystem, AuditAction.Update, AuditFact.Web, User.GetADUserEmail());
                    await _service.Update(auditLog, purchaseOrderDomain);
                }

                return Json(new PurchaseOrderModel() {  PurchaseOrderCode = purchaseOrderDomain.PurchaseOrderCode,
                                                        PurchaseOrderID = purchaseOrderDomain.PurchaseOrderID,
                                                        PurchaseOrderName = purchaseOrderDomain.PurchaseOrderName });

            }
            catch (FaultException<ExceptionDetail> fex)
            {
                // WCF faults become HTTP 505 with the fault message. This catch has to come before
                // the general one, or it could never be reached.
                return StatusCode(505, fex.Message);
            }
            catch (Exception ex)
            {
                return Json(ex);
            }

        }

        public async Task<IActionResult> EditarPrecioProductoDetalle(PurchaseOrderProductDetailViewModel model)
		{
            try
            {
                // All posted rows go into one wrapper's list, so the service updates them in a
                // single call. A null ListOptions makes ToList throw, which is returned as JSON.
                PurchaseOrderProductDetail<Guid> derivedClass = new PurchaseOrderProductDetail<Guid>();
                derivedClass.ListPurchaseOrderProductDetail = model.ListOptions.ToList();
                auditLog.SetValues(auditLog, AuditEntity.PurchaseOrderProductDetail, AuditAction.Update, AuditFact.Web, User.GetADUserEmail());
                await _purchaseOrderProductDetailService.Update(auditLog, derivedClass);
                // Success is the string "OK", while failures return the serialized exception, so
                // the client must tell them apart by content.
                return Json("OK");
            }
            catch (Exception ex)
            {
                return Json(ex);
            }
        }

	}
}
