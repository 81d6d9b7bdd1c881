/*
 * Fills a Kendo grid with the products of one purchase order. It calls the site's own
 * GetPurchaseProductsSend API over HTTP in XML form and maps each returned record to a
 * master_SupplierPayrollGetPurchasesOrdersReads row. It then applies the grid's DataSourceRequest
 * to the rows and returns the result. Any failure along this path becomes an HTTP 500 carrying the
 * exception message.
 */
using DevExpress.AspNetCore;
using DevExpress.XtraCharts;
using DevExpress.XtraCharts.Web;
using DevExpress.XtraPivotGrid.Web;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using ExcelDataReader;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.Equipment;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.InitialPayments;
using Galsavel.Milefen.Core.Domain.Location;
using Galsavel.Milefen.Core.Domain.LogisticOperator;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Domain.Users;
using Galsavel.Milefen.Core.Domain.Exceptions;
using Galsavel.Milefen.Core.Domain.Inventory;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Services.Infrastructure.GenerateReport;
using Galsavel.Milefen.UI.Services.Devextreme.Data;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Models.Extender;
using Galsavel.Milefen.UI.Services.Export;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Dynamic;
using System.Security.Claims;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Internal;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Azure.Documents;
using Microsoft.Extensions.FileProviders;
using Galsavel.Milefen.Core.Domain.Base;
using Galsavel.Milefen.Core.Domain.Mail;
using Microsoft.Extensions.Caching.Distributed;
using Microsoft.Rest;
using System.Xml.Linq;
using System.Net.Http;
using Galsavel.Milefen.Core.Domain.FacilityZone;
using Galsavel.Milefen.Core.Domain.PurchaseOrder.SupplierPayroll;


namespace WebSite.Controllers.PurchaseOrder
{
    // Second copy of the class (see README, "Left out of the build"): not compiled.
    public partial class PurchaseOrderSystemController : BaseController
    {
        /// <summary>
        /// Grid read for one purchase order. The rows are fetched in full from the API, parsed and
        /// mapped, and only then shaped by the grid request. Nothing is cached between calls, so
        /// each paging or sorting request repeats the HTTP round trip.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadProductsPurchaseSend([DataSourceRequest] DataSourceRequest request, Guid PurchaseOrderID)
        {
            try
            {
                var uri = HttpContext.Request.Scheme + "://" + HttpContext.Request.Host + "/api/GetPurchaseProductsSend?id=" + PurchaseOrderID;

                // Appending format=xml makes the API answer in XML, which XDocument.Parse needs. A
                // non-XML body throws here and ends in the 500 below.
                var resultxml = _reportandInvoicesTools.CallAPIGetExternal(uri + "&format=xml");

                var createPODoc = XDocument.Parse(resultxml);

                // Each get_purchase_products_sends element becomes one row. The first argument is
                // true only when AllowPayrollManagement is exactly "False": "True", "false" or a
                // missing element all give false. A missing ProductQuantity becomes "0" and parses
                // to 0. Text that is not a number throws FormatException, and the parse follows
                // the server's current culture.
                var purchasesRead = createPODoc.Descendants("get_purchase_products_sends")
                    .Select(od => new master_SupplierPayrollGetPurchasesOrdersReads(
                        ((string)od.Element("AllowPayrollManagement")) == "False",
                        ((string)od.Element("Attachment")),
                        ((string)od.Element("ProductCode")),
                        ((string)od.Element("ProductName")),
                        double.Parse((string)od.Element("ProductQuantity") ?? "0"),
                        ((string)od.Element("Warehouse"))

                    )).ToList();

                // The grid request is applied to the complete list built above, so paging,
                // filtering and sorting cover every row the API returned.
                DataSourceResult result1 = purchasesRead.ToDataSourceResultFilter(request);

                return Ok(result1);
            }
            catch (Exception ex)
            {
                // Returns status 500 with an object whose message is ex.Message and whose data is
                // null, so the client sees the raw exception text.
                return StatusCode(500, new { message = ex.Message, data = default(string) });
            }

        }
    }
}
