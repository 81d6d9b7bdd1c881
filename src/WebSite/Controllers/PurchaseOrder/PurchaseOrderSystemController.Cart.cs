/*
 * Serves the shopping cart, single-product add and remove, and the bulk purchase-order upload from
 * Excel, storing most working state in the ASP.NET Core session as JSON strings. The cart lives
 * under "ListPurchaseOrderProduct" and a second list under "purchaseorderproduct"; AddProductIndv
 * moves a SKU from that second list into the cart, and DeleteProduct appends a product to it.
 * CreateTemplateProducts caches the supplier's selectable products plus supplier, contract and
 * seller names, reading SupplierID and ContractID that earlier requests must already have placed
 * in session. LoadPruchaseOrder parses an uploaded sheet, checks its SKUs against the contract,
 * and hands the accepted rows to ExecuteCreatePurchaseOrder, which saves one order per row and
 * notifies the supplier. The grid read actions turn the session lists into Kendo DataSourceResult
 * JSON with camelCase property names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Data;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using ExcelDataReader;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Domain.Seller;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.Security;
using Galsavel.Milefen.Core.Domain.Report;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Interfaces;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Models.Extender;
using dx = DevExpress.XtraReports.UI;
using DevExpress.AspNetCore.Reporting.ReportDesigner;
using DevExpress.XtraReports.Web.ReportDesigner;
using Microsoft.PowerBI.Api.V2;
using Microsoft.Rest;
using Microsoft.PowerBI.Api.V2.Models;
using WebSite.Controllers.Common;
using WebSite.Core.Domain;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.DataValidation;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Text;
using System.Net.Mail;
using DevExpress.AspNetCore.Reporting.QueryBuilder;
using DevExpress.DataAccess.Web;
using System.Drawing;


namespace WebSite.Controllers.PurchaseOrder
{
    public partial class PurchaseOrderSystemController : BaseController
    {
        #region Carrito
        /// <summary>
        /// Passes the Kendo grid request (paging, sorting, filters) and the order ID straight to
        /// the product service and returns its result unchanged as JSON.
        /// </summary>
        [HttpPost]
        public  async Task<IActionResult> ReadProductsPurchase([DataSourceRequest]DataSourceRequest request, Guid PurchaseOrderID)
        {
                var result = await this._PurchaseOrderProductService.SearchAll(request, PurchaseOrderID);
                return Json(result);
        }

        /// <summary>
        /// Works like ReadProductsPurchase but asks the service for the order's rejected product
        /// lines instead of all lines.
        /// </summary>
        [HttpPost]
        public  async Task<IActionResult> ReadProductsPurchaseReject([DataSourceRequest]DataSourceRequest request, Guid PurchaseOrderID)
        {
                var result = await this._PurchaseOrderProductService.SearchAllProductReject(request, PurchaseOrderID);
                return Json(result);
        }


        #endregion

        #region Template

        /// <summary>
        /// Refreshes the product template cache for the supplier and contract held in session. It
        /// returns null both when no supplier is stored and after a successful refresh; only an
        /// exception, such as a missing or malformed ContractID, turns into Json(false).
        /// </summary>
        public async Task<IActionResult> GetProducts()
        {
            
            
            try
            {
                IEnumerable<SupplierProductSupplierFrame<Guid>> data = null;

                    // Starting from string.Empty means that a missing session key and an empty
                    // stored value both fail the check below.
                    string SupplierID = string.Empty;

                    if (HttpContext.Session.GetString("SupplierID") != null)
                    {
                         SupplierID = HttpContext.Session.GetString("SupplierID");
                    }

                    if (SupplierID == null || SupplierID == "")
                    {
                        return null;
                    }

                    // new Guid throws on a missing or malformed session value; the catch below
                    // turns that into Json(false).
                    await this.CreateTemplateProducts(new Guid(SupplierID), new Guid(HttpContext.Session.GetString("ContractID")));

                return null;
            }
            catch (Exception ex)
            {
                return Json(false);
            }
            
        }
        /// <summary>
        /// Loads the products the current user may order from this supplier under this contract and
        /// caches them under ListProductTemplate. It then stores the supplier name and the
        /// contract's minimum amount, IVA, contract name and seller name in session for later
        /// requests. Any exception is rethrown to the caller.
        /// </summary>
        private async Task CreateTemplateProducts(Guid SupplierID , Guid ContractID)
        {
            try
            {
                if(ContractID == null)
                {
                    return;
                }


                // The login identity is turned into a string and parsed back into a Guid, so the
                // service receives the user's ID as a Guid.
                IEnumerable<SupplierProductSupplierFrame<Guid>> data = await this._PurchaseOrderProductService.GetProductSelect(SupplierID, Guid.Parse(new UserLoginUtils(this.User).GetIdentityID().ToString()), ContractID);

                // Session stores only strings, so the list is kept as serialized JSON and must be
                // deserialized by whoever reads it.
                string productsListSerialized = JsonConvert.SerializeObject(data);
                this.HttpContext.Session.SetString(SessionExtensions.ListProductTemplate, productsListSerialized);

                // The repository and service are built here for each call from configuration, not
                // taken from the controller's injected services.
                ISupplierRepository<Guid> SupplierRepository = new SupplierRepository(ConfigKeys.ConfigurationService.ReadConnectionStrings());
                ISupplierService<Guid> SupplierService = new SupplierService(ConfigKeys.ConfigurationService.ReadOauth2Configuration(), SupplierRepository);
                var SupplierList = await SupplierService.Search(SupplierID.ToString(), null);
                // Only the first search row is used; its supplier name becomes the session value
                // for the Supplier key.
                var Supplier = SupplierList.Rows.FirstOrDefault();
                this.HttpContext.Session.SetString(SessionExtensions.Supplier, Supplier.ContractSellerSupplierItemSupplierSupplierName);

                IContractSellerSupplierRepository<Guid> ContractSellerSupplierRepository = new ContractSellerSupplierRepository(ConfigKeys.ConfigurationService.ReadConnectionStrings());
                IContractSellerSupplierService<Guid> ContractSellerSupplierService = new ContractSellerSupplierService(ConfigKeys.ConfigurationService.ReadOauth2Configuration(), ContractSellerSupplierRepository);
                IEnumerable<ContractSellerSupplier<Guid>> response = await ContractSellerSupplierService.GetMatchByContract(ContractID);

                // Only the first contract-seller-supplier match is read, and each value is written
                // only when it is present.
                if (response != null)
                {
                    // When the minimum amount is null, the session key is left as it was, so a
                    // value from an earlier contract can remain.
                    if (response.FirstOrDefault().MinimumAmountForPurchaseOrder != null)
                    {
                        this.HttpContext.Session.SetString(SessionExtensions.MinimumAmountForPurchaseOrder, response.FirstOrDefault().MinimumAmountForPurchaseOrder.ToString());
                    }
                    if (response.FirstOrDefault().Contract != null)
                    {
                        this.HttpContext.Session.SetString("ContractIVA", response.FirstOrDefault().Contract.ContractIVA.ToString());
                        this.HttpContext.Session.SetString("ContractName", response.FirstOrDefault().Contract.ContractName.ToString());
                    }
                    if (response.FirstOrDefault().Seller != null)
                    {
                        this.HttpContext.Session.SetString("SellerName", response.FirstOrDefault().Seller.SellerName.ToString());
                    }

                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Create

        /// <summary>
        /// Adds one product to the session cart unless a line with the same SKU is already there. A
        /// duplicate is answered with status 505 and a Spanish message. The cart key
        /// "ListPurchaseOrderProduct" must already exist in session, because deserializing a
        /// missing value throws.
        /// </summary>
        [HttpPost]
        public IActionResult AddProductIndv(
            [FromBody] PurchaseOrderProductViewModel model
        )
        {

            List<PurchaseOrderProduct<Guid>> GridCart = JsonConvert.DeserializeObject<List<PurchaseOrderProduct<Guid>>>(HttpContext.Session.GetString("ListPurchaseOrderProduct"));

            // The SKU match is an exact, case-sensitive string comparison against each existing
            // cart line.
            var product = GridCart.Find(pop => pop.Product.ProductSKU.Equals(model.Domain.Product.ProductSKU));
            if (product != null)
            {
                return this.StatusCode(505, "El producto ya ha sido agregado");
            }
            GridCart.Add(model.Domain);


            // The whole list is serialized again and overwrites the session value, because session
            // stores the cart as one string.
            string productsListSerialized = JsonConvert.SerializeObject(GridCart);

            this.HttpContext.Session.SetString("ListPurchaseOrderProduct", productsListSerialized);



            // The list is skipped when it is absent or holds the serialized empty list "[]", so
            // there is nothing to remove from.
            if (
                !string.IsNullOrEmpty(HttpContext.Session.GetString("purchaseorderproduct"))
             && HttpContext.Session.GetString("purchaseorderproduct") != "[]"
            )
            {

                List<PurchaseOrderProduct<Guid>> GridProducts = JsonConvert.DeserializeObject<List<PurchaseOrderProduct<Guid>>>(HttpContext.Session.GetString("purchaseorderproduct"));
                // If no line has this SKU, Find returns null and Remove(null) simply returns
                // false, so the list is saved back unchanged.
                GridProducts.Remove(GridProducts.Find(pop => pop.Product.ProductSKU.Equals(model.Domain.Product.ProductSKU)));
                this.HttpContext.Session.SetString("purchaseorderproduct", JsonConvert.SerializeObject(GridProducts));
            }

            return Json(model);
        }

        /// <summary>
        /// Appends the posted product to the "purchaseorderproduct" session list, the list that
        /// AddProductIndv removes SKUs from. No duplicate check is made, and only that list is
        /// changed here. The key must exist in session before the call.
        /// </summary>
        [HttpPost]
        public IActionResult DeleteProduct(
            [FromBody] PurchaseOrderProductViewModel model
        )
        {

            var data = model.Domain;
            List<PurchaseOrderProduct<Guid>> GridProducts = JsonConvert.DeserializeObject<List<PurchaseOrderProduct<Guid>>>(HttpContext.Session.GetString("purchaseorderproduct"));
            GridProducts.Add(data);
            this.HttpContext.Session.SetString("purchaseorderproduct", JsonConvert.SerializeObject(GridProducts));

            return Json(model);

        }

        /// <summary>
        /// Removes one product line from a saved order, with every argument taken from the route.
        /// It returns false for an unknown order and "Alert" for an order in the "Anulada" state.
        /// Otherwise it deletes the line, updates the supplier product's availability and writes a
        /// history entry with the justification. When a session cart exists, it reloads the order's
        /// lines into the cart, refreshes the template and returns null. Without a session cart it
        /// returns true, and it returns false on any exception.
        /// </summary>
        [HttpPost("[controller]/[action]/{Id}/{ProductID}/{SupplierId}/{PurchaseOrderName}/{Justification}")]
        public async Task<IActionResult> DeleteProducts(Guid Id, Guid ProductID, Guid SupplierId, string PurchaseOrderName, string Justification)
        {
            try
            {
                var OrderList = await this._PurchaseOrderService.Search(Id);
                // Eof on the search result marks an empty result, meaning no order with this ID
                // was found.
                if (OrderList.Eof)
                {
                    return this.Json(false);
                }
                // The status check is made by name, so only the exact text "Anulada" blocks the
                // deletion.
                if (OrderList.Rows.FirstOrDefault().PurchaseOrderStatusName == "Anulada")
                {
                    return this.Json("Alert");
                }

                await this._PurchaseOrderProductService.Delete(Id, ProductID);

                var identityId = UserInformationUtils.GetIdentityID(this.User, this.HttpContext.Session);

                // Only the product and supplier IDs are set; this is enough to identify the
                // supplier-product link whose availability changes.
                SupplierProductSupplier<Guid> SupplierItem = new SupplierProductSupplier<Guid>()
                {
                    SupplierProductId = ProductID,
                    SupplierSupplierId = SupplierId
                };
                SupplierItem.UpdateIdentityInformation(HttpContext, this.User, 2);
                await this._SupplierProductSupplierService.UpdateAvability(SupplierItem, 1);
                // The history text is "Producto retirado, Justificación:" followed by a blank line
                // and the user's justification. The ProductSKU field receives the product ID as a
                // string, not a SKU.
                PurchaseOrderReceivedHistory<Guid> purchaseOrderReceivedHistory = new PurchaseOrderReceivedHistory<Guid>
                {
                    Comment = "Producto retirado, Justificación:\n\n" +
                        $"{Justification}",
                    EventIdentifierType = "Producto retirado",
                    PurchaseOrderName = PurchaseOrderName,
                    PurchaseOrderReceivedCommentUserId = identityId,
                    ProductSKU = ProductID.ToString()
                };
                ResponseResult response = await this._PurchaseOrderReceivedHistoryService.ManageReceivedHistory(purchaseOrderReceivedHistory);

                var out2 = this.HttpContext.Session.GetString("ListPurchaseOrderProduct");
                // With a cart in session, the cart is replaced by the rows now stored for the
                // order, so it matches the order after the deletion.
                if (out2 != null)
                {
                    var products = await this._PurchaseOrderProductService.Search(Id);
                    string productsListSerialized = JsonConvert.SerializeObject(products.Rows);
                    this.HttpContext.Session.SetString("ListPurchaseOrderProduct", productsListSerialized);
                    // ContractID must still be in session here; a missing value makes new Guid
                    // throw, and the catch answers false.
                    await CreateTemplateProducts(SupplierId, new Guid(HttpContext.Session.GetString("ContractID")));
                    return null;
                }
                return this.Json(true);
            }
            catch (Exception ex)
            {
                return this.Json(false);
            }
        }

        #endregion

        #region Con Excel

        /// <summary>
        /// Serves the Kendo grid from the "ListExcelPurchaseOrder" session list, applying the
        /// incoming request's paging and sorting. An empty list gives an empty DataSourceResult,
        /// and a missing key makes deserialization throw.
        /// </summary>
        [HttpPost]
        public IActionResult ReadExcelPO([DataSourceRequest]DataSourceRequest request)
        {

            IEnumerable<Galsavel.Milefen.Core.Domain.PurchaseOrder.PurchaseOrder<Guid>> data = JsonConvert.DeserializeObject<IEnumerable<Galsavel.Milefen.Core.Domain.PurchaseOrder.PurchaseOrder<Guid>>>(HttpContext.Session.GetString("ListExcelPurchaseOrder"));

            if (data.ToList().Count != 0)
            {
                return Json(data.ToDataSourceResult(request));
            }
            
            return Json(new List<Galsavel.Milefen.Core.Domain.PurchaseOrder.PurchaseOrder<Guid>>().ToDataSourceResult(request));
        }

        /// <summary>
        /// Builds the bulk-order template. Success and failure both come back as HTTP 200 with a
        /// JSON string whose status is "ok" or "error". A failure is logged with its exception
        /// before the error message is returned.
        /// </summary>
        public async Task<IActionResult> GetFormatPurchaseOrder()
        {
            
            
            try
            {
                await this.ExecuteGetFormatPurchaseOrderFile();

                // The filename field is the fixed value "DownloadExcelPO", not the workbook's file
                // name.
                var json = JsonConvert.SerializeObject(new { status = "ok", message = WebSite.Resources.Messages.MessageResources.PERMISSIBILITY_REPORT_GENERAL_CREATE_EXCEL_SUCCESSFUL , filename = "DownloadExcelPO" });
                return Ok(json);
            }
            catch (Exception ex)
            {
                _logger.LogError(WebSite.Resources.Messages.MessageResources.PERMISSIBILITY_REPORT_GENERAL_CREATE_EXCEL_FAILED, ex);
                var json = JsonConvert.SerializeObject(new { status = "error", message = WebSite.Resources.Messages.MessageResources.PERMISSIBILITY_REPORT_GENERAL_CREATE_EXCEL_FAILED });
                return Ok(json);
            }
            
        }

        /// <summary>
        /// Builds the bulk-upload template workbook in memory with one sheet, "Productos". The
        /// sheet has four headers (SKU, name, quantity, comment), dark blue header cells with white
        /// text, an autofilter on the header row, fixed column widths and a whole-number rule on
        /// the quantity column. ApplicationException is passed up unchanged; any other exception is
        /// wrapped in a new ApplicationException.
        /// </summary>
        public async Task ExecuteGetFormatPurchaseOrderFile()
        {
            
            
            string fileName = "Plantilla Creación Masiva de Ordenes de Compra.xlsx";
            var workbook = new MemoryStream();

                try
                {
                    using (ExcelPackage excel = new ExcelPackage(workbook))
                    {
                        var memoryStream = new MemoryStream();

                        ExcelWorksheet worksheet = excel.Workbook.Worksheets.Add("Productos");

                        worksheet.Cells[1, 1].Value = "SKU Producto";
                        worksheet.Cells[1, 2].Value = "Nombre Producto";
                        worksheet.Cells[1, 3].Value = "Cantidad";
                        worksheet.Cells[1, 4].Value = "Comentario";

                        // The loop bound is exclusive, so i runs from 1 to 4 and styles header
                        // cells A1 to D1.
                        for (int i = 1; i < 5; i++)
                        {
                            worksheet.Cells[1, i].Style.Fill.PatternType = ExcelFillStyle.Solid;
                            worksheet.Cells[1, i].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.DarkBlue);
                            worksheet.Cells[1, i].Style.Font.Color.SetColor(System.Drawing.Color.White);
                        }

                        // The rule covers rows 2 to 8000 of column C, leaving the header row free
                        // of validation.
                        var validation = worksheet.DataValidations.AddIntegerValidation("C2:C8000");

                        // Integer only
                        validation.ShowErrorMessage = true;
                        // With the stop style, Excel rejects the entry instead of only warning
                        // about it.
                        validation.ErrorStyle = ExcelDataValidationWarningStyle.stop;
                        validation.ErrorTitle = "Dato Inválido";
                        validation.Error = "Cantidad no entera";
                        // The greaterThan operator with a value of 1 accepts only whole numbers
                        // above 1. For example, 2 passes, while 1, 0 and 1.5 are rejected.
                        validation.Operator = ExcelDataValidationOperator.greaterThan;
                        validation.Formula.Value = 1;
                        //set the first row as filter
                        worksheet.Cells["A1:D1"].AutoFilter = true;

                        //Manually adjust columns width
                        worksheet.Column(1).Width = 30;
                        worksheet.Column(2).Width = 100;
                        worksheet.Column(3).Width = 20;
                        worksheet.Column(4).Width = 80;

                        IEnumerable<FileGeneratorResponse> response = await this._purchaseOrderService.PO_validate_excel(memoryStream);                        
                        
                        // The finished package is written into memoryStream, the second stream,
                        // not into the workbook stream that the package was opened on.
                        excel.SaveAs(memoryStream);
                    }
                }
                catch (ApplicationException alp)
                {
                    // An ApplicationException is rethrown as it is, so the general catch below
                    // does not wrap it a second time.
                    throw alp;
                }
                catch (Exception ex)
                {
                    // Other failures are wrapped with a fixed Spanish message, keeping the
                    // original as the inner exception.
                    throw new ApplicationException("Problema al listar el reporte Catálogo General", ex);
                }
                finally
                {
                    // Disposal is in finally, so the backing stream is released even when the
                    // build throws.
                    workbook.Dispose();
                }   
        }

        #region Upload xls

        /// <summary>
        /// Takes one uploaded spreadsheet and reads its first sheet. Rows are turned into order
        /// lines, and their SKUs are checked against what the contract detail in session allows for
        /// the user. Each accepted row becomes its own purchase order. The answer is a JSON string
        /// holding Value: empty on full success, an HTML warning listing the unavailable SKUs, or
        /// the failure text plus the exception message.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> LoadPruchaseOrder(IFormFile files)
        {
            
            
            try
                {
                    string Message = string.Empty;

                    bool error = false;

                    // Wrapping the single file in a one-element array lets the loop body serve it;
                    // a null file throws inside the try and comes back as the failure message.
                    foreach (var file in new[] { files })
                    {
                        using (var stream = file.OpenReadStream())
                        {
                            error = false;
                            Message = "";
                            //create the manager
                            DataTable firstTable = new DataTable();
                            using (var reader = ExcelReaderFactory.CreateReader(stream))
                            {
                                // Only the first sheet is read, and row 0 is dropped as the
                                // header. A completely empty sheet makes RemoveAt throw, which the
                                // catch reports.
                                firstTable = reader.AsDataSet().Tables[0];
                                firstTable.Rows.RemoveAt(0);
                            }

                            // A sheet with only a header gives an empty list, so nothing is
                            // validated or created.
                            var orders = firstTable.Rows.Count > 0 ? this.ExtractProducts(firstTable) : new List<PurchaseOrderProduct<Guid>>();
                            if (orders.Count > 0)
                            {
                                // ContractDetailID must be in session as a valid Guid; otherwise
                                // the Guid constructor throws and the catch reports the failure.
                                var getProductsSupplier = await this._PurchaseOrderProductService.ValidateProductListExcel(orders, 
                                    UserInformationUtils.GetIdentityID(this.User, this.HttpContext.Session), 
                                    new Guid(HttpContext.Session.GetString(SessionExtensions.ContractDetailID)));

                                // GroupJoin with DefaultIfEmpty is a left outer join on SKU;
                                // keeping pairs with no supplier item leaves the rows whose SKU
                                // the service did not return. For example, uploaded SKUs A, B and
                                // C with returned A and C give [B]. A sheet wider than seven
                                // columns skips this and yields an empty list.
                                var otherData = firstTable.Columns.Count > 7 ? new List<PurchaseOrderProduct<Guid>>() :
                                    orders.GroupJoin(getProductsSupplier, o => o.Product.ProductSKU, sc => sc.ProductSKU,
                                                        (o, sc) => new { dt = o, sc = sc })
                                                .SelectMany(jn => jn.sc.DefaultIfEmpty(), (jn, ln) => new
                                                {
                                                    order = jn.dt,
                                                    itemSupplier = ln
                                                })
                                                .Where(jn => jn.itemSupplier == null)
                                                .Select(result => result.order)
                                                .ToList();
                                if (otherData.Count > 0)
                                {
                                    foreach (var item in otherData)
                                    {
                                        // One warning block is appended per unmatched row, and the
                                        // SKU is placed after the bold heading.
                                        Message = Message + "<b>ATENCIÓN:</b> El cliente seleccionado, n lo tiene disponible. <b style='font-size: 20px;'>Repetir</b>. <b>VERIFIQUE LOS SIGUIENTES SKUs:</b> <br />" + item.Product.ProductSKU + "<br /><br />";
                                        error = true;
                                    }
                                    // Rows whose SKU appears in the unmatched list are dropped; in
                                    // the example, A and C remain and are created while B is only
                                    // reported.
                                    var joindOrders = orders.Count == 0 ? orders : orders.Where(x => otherData.All(y => x.Product.ProductSKU != y.Product.ProductSKU)).ToList();
                                    if (joindOrders.Count > 0)
                                    {
                                        await this.ExecuteCreatePurchaseOrder(joindOrders);
                                    }
                                    
                                }
                                else
                                {
                                    await this.ExecuteCreatePurchaseOrder(orders);
                                }
                            }
                        }
                    }

                    // The error flag is set only by unmatched SKUs, so a partial upload both
                    // creates the valid orders and returns the warning.
                    if (error)
                    {
                        var jsonError = JsonConvert.SerializeObject(new { Value = Message });
                        return Json(jsonError);
                    }

                    // Serializing first and then passing the string to Json produces a JSON string
                    // that holds JSON, so the client has to parse twice.
                    var jsonResult = JsonConvert.SerializeObject(new { Value = "" });
                    return Json(jsonResult);
                }
                catch (Exception ex)
                {
                    var json = JsonConvert.SerializeObject(new { Value = WebSite.Resources.Messages.MessageResources.PURCHASE_ORDER_LOAD_EXCEL_FAILED + " Detalle:" + ex.Message });
                        
                    return Json(json);
                }
            
        }

        /// <summary>
        /// For each uploaded row, saves a separate purchase order through the service from two XML
        /// elements and a one-line cart, then uses the first returned order ID. That ID drives the
        /// limit check, the minimum reset, the supplier notification, the email and the history
        /// entry. Session must hold IdentityCustomer, SupplierID and ContractID.
        /// </summary>
        private async Task ExecuteCreatePurchaseOrder(List<PurchaseOrderProduct<Guid>> orders)
        {
            var identityId = UserInformationUtils.GetIdentityID(this.User, this.HttpContext.Session);

            var ObjCSA = await _CustomerTypesService.GetCustomerAddress(new Guid(HttpContext.Session.GetString(SessionExtensions.IdentityCustomer)));
            // These rows, for the session supplier, supply the customer address number for every
            // header and the DestinationId of the email record.
            IEnumerable<PurchaseOrderProduct<Guid>> ObjCSA2 = await this._PurchaseOrderProductService.GetNotificationPO(Guid.Parse(HttpContext.Session.GetString(SessionExtensions.SupplierID)));



            TelerikReports.Utils.TelerikReportUtils telerik = new TelerikReports.Utils.TelerikReportUtils(null, this.Request.Host.Value);
            // The report sync for "GenerarOCEM" returns the download URL and a supplier ID; that
            // supplier ID picks the rows whose contact mail receives the email.
            TelerikReports.Utils.ReportParameters telerikReportResponse = telerik.Sync("GenerarOCEM", new Guid(HttpContext.Session.GetString(SessionExtensions.SupplierID)));

            // The list is taken once before the loop, and its first element is indexed below, so
            // the service must return at least one row.
            var aux3 = ObjCSA2.ToList();
            IEnumerable<PurchaseOrderProduct<Guid>> ObjCSA1 = await this._PurchaseOrderProductService.GetNotificationPO(Guid.Parse(telerikReportResponse.SupplierId));

            foreach (var order in orders)
            {
                // Each row gets a cart of exactly one line with a new line ID, which is why every
                // spreadsheet row becomes its own order.
                List<PurchaseOrderProduct<Guid>> GridCart = new List<PurchaseOrderProduct<Guid>>
                {
                    new PurchaseOrderProduct<Guid>
                    {
                        PurchaseOrderProductID = Guid.NewGuid(),
                        Product = new Product<Guid>
                        {
                            ProductSKU = order.Product.ProductSKU
                        },
                        PurchaseOrderProductQuantity = order.PurchaseOrderProductQuantity,
                        PurchaseOrderProductComment = order.PurchaseOrderProductComment,
                        PurchaseOrder = new Galsavel.Milefen.Core.Domain.PurchaseOrder.PurchaseOrder<Guid>
                        {
                            CustomerAddress = new CustomerAddress<Guid>
                            {
                                AddressNumber = order.PurchaseOrder.CustomerAddress.AddressNumber
                            },
                            Supplier = new Supplier<Guid>
                            {
                                SupplierName = order.PurchaseOrder.Supplier.SupplierName
                            },
                            PurchaseOrderName = order.PurchaseOrder.PurchaseOrderName,
                            PurchaseOrderReason = new PurchaseOrderReason<Guid>
                            {
                                PurchaseOrderReasonName = order.PurchaseOrder.PurchaseOrderReason.PurchaseOrderReasonName 
                            },
                            PurchaseOrderReasonComment = order.PurchaseOrder.PurchaseOrderReasonComment
                        },
                        IsActive = true,
                        Identifier = identityId
                    }
                };

                // The key is overwritten on each pass, so after the loop it holds only the last
                // row processed.
                this.HttpContext.Session.SetString("listForUploadPurchaseOrder", JsonConvert.SerializeObject(order));



                // The attribute named PurchaseOrderReasonId is filled with the row's reason name
                // text, and CustomerAdressId is filled with the address number from the first
                // notification row.
                XElement PurchaseOrderHeaderList = new XElement("PurchaseOrderHeaderList",
                            new XAttribute("PurchaseOrderReasonId", order.PurchaseOrder.PurchaseOrderReason.PurchaseOrderReasonName),
                            new XAttribute("PurchaseOrderReasonComment", order.PurchaseOrder.PurchaseOrderReasonComment),
                            new XAttribute("CustomerAdressId", aux3[0].Domain.PurchaseOrder.CustomerAddress.AddressNumber),
                            new XAttribute("PurchaseOrderName", "Orden de compra en emisión"),
                            new XAttribute("BuyerId", identityId)
                );


                XDocument PurchaseOrderHeaderDocument = new XDocument(PurchaseOrderHeaderList);



                // Both amount attributes carry the row's quantity. The approved, arrived and sent
                // dates are the current server time, while the emission date goes through
                // ObtainOracleFormat. The status is a fixed GUID.
                XElement PurchaseOrderList = new XElement("PurchaseOrderList",
                            new XAttribute("ContractId", HttpContext.Session.GetString("ContractID")),
                            new XAttribute("SupplierId", HttpContext.Session.GetString("SupplierID")),
                            new XAttribute("PurchaseOrderAmount", order.PurchaseOrderProductQuantity),
                            new XAttribute("PurchaseOrderApprovedBy", UserInformationUtils.GetADIdentifier(this.User)),
                            new XAttribute("PurchaseOrderApprovedDate", DateTime.Now),
                            new XAttribute("PurchaseOrderArrivedDate", DateTime.Now),
                            new XAttribute("PurchaseOrderSentDate", DateTime.Now),
                            new XAttribute("PurchaseOrderEmissionDate", DateTime.Now.ObtainOracleFormat()),
                            new XAttribute("PurchaseOrderPOAmount", order.PurchaseOrderProductQuantity),
                            new XAttribute("PurchaseOrderStatusId", Guid.Parse("DBCDBE73-CB8F-4AC6-B9EE-3B57BC6833E7")),
                            new XAttribute("PurchaseOrderName", "Orden de compra en emisión")

                );
                XDocument PurchaseOrderDocument = new XDocument(PurchaseOrderList);


                // result.Response is read as a comma-separated list of order identifiers;
                // ordenes[0] must parse as a Guid for the calls that follow.
                var result = await this._PurchaseOrderProductService.POSave(PurchaseOrderHeaderList, PurchaseOrderList, this.GetXML(GridCart));
                string[] ordenes = result.Response.Split(',');
                if (ordenes != null && ordenes.Length > 0)
                {
                    var ProductsCounter = GridCart.Sum(pop => pop.PurchaseOrderProductQuantity);
                    // The configured minimum number of purchase orders is passed in for the new
                    // order, together with the current user and HTTP context.
                    await this._PurchaseOrderService.LimitValidity(ConfigKeys.InitializeSectionKeys.InitializeSection().MinimumPurchaseOrders, this.User, Guid.Parse(ordenes[0]), HttpContext);

                    await this._PurchaseOrderService.ResetMinimum(Guid.Parse(ordenes[0]));

                    /******************************
                    NOTIFY PROVIDER SUPPLIER
                    ******************************/

                    if (result.Response != "0")
                    {
                        


                        var sms = "Tiene una solicitud de pre-aprobación de Orden de Compra Electrónica Masiva, PO en emisión : " + ordenes[0] + ". « " + "<a href=" + telerikReportResponse.Url + ">Descargar</a>";


                        // This block runs only when the save response is not the literal "0". It
                        // creates an in-app notice addressed to the session supplier, with the new
                        // order ID in both the name and the title.
                        NotifyViewModel viewModel = new NotifyViewModel
                        {
                            DestinationId = new Guid(HttpContext.Session.GetString("SupplierID")),
                            PurchaseOrderName = ordenes[0],
                            POSend = ORAHelper.GetDateTimeOracleFormat("PurchaseOrderNameSend", "ACEPTADA", ordenes[0], "PurchaseOrderStatusName", "PurchaseOrderStatus"),
                            Title = "Tiene una solicitud de Orden de Compra Electrónica Masiva (PO en emisión " + ordenes[0] + "), "
                        };


                        await this._NotificationService.Create(viewModel);



                        // The email body is the "NEWORCOD" template with its "numeroOrdenCompra"
                        // placeholder replaced by the order ID. It is addressed to the first
                        // contact mail from the report-selected supplier's rows, so that list must
                        // not be empty.
                        SendEmail(ConfigKeys.EmailTemplateService().ReadETemplateByCode("NEWORCOD").EmailTemplateContent.Replace("numeroOrdenCompra", ordenes[0]),
                                    "Notificación de Nueva Orden de Compra - " + this.Request.Host.Value,
                                    ObjCSA1.FirstOrDefault().Supplier.ContactMail,
                                    "", "");


                        // This records the email that was sent. Its recipient comes from the
                        // report-selected supplier's rows, while DestinationId comes from the
                        // session supplier's rows.
                        NotifyEmailViewModel emailViewModel = new NotifyEmailViewModel
                        {
                            EmailClientTo = ObjCSA1.FirstOrDefault().Supplier.ContactMail,
                            EmailClientCC = "",
                            EmailClientBCC = "",
                            EmailClientSubject = "Notificación de Nueva Orden de Compra - " + this.Request.Host.Value,
                            EmailClientPORelationate = ordenes[0],
                            DestinationId = ObjCSA2.FirstOrDefault().SupplierId,
                            Name = "Supplier",
                            POSend = "Enviado",
                            EmailDescription = ConfigKeys.EmailTemplateService().ReadETemplateByCode("NEWORCOD").EmailTemplateContent.Replace("numeroOrdenCompra", ordenes[0])

                        };
                        await this._emailNotificationService.Create(emailViewModel);


                        // An event of type Special is written that includes the recipient address.
                        await Event(Resources.Messages.MessageResources.EMAIL_TO_SEND_GENERATE_PURCHASE_ORDER + " " + emailViewModel.EmailClientTo, Resources.Messages.MessageResources.EMAIL_PO_CREATE_NEW_TITLE, EventType.Special);
                    }

                    // The history entry is created for every saved order, whether or not the
                    // notification block ran.
                    await this._PurchaseOrderReceivedHistoryService.Create(ordenes[0].ToString());

                }
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Returns the session cart in one of two forms. With isExcel true, the cart becomes a
        /// four-column DataTable named "OCoE", converted to bytes in the response Context, the
        /// template cache is refreshed, and rows with price are returned. Otherwise the
        /// service-cleaned items, with totals added, are shaped as a Kendo result.
        /// </summary>
        [HttpPost("[controller]/[action]/{isExcel}")]
        public async Task<IActionResult> GridProducts(bool isExcel)
        {
            var userSessionCA = UserInformationUtils.GetADIdentifier(this.User);
            var numberData = this.HttpContext.Session.GetString("DeliveryNumber") == null ? "" : this.HttpContext.Session.GetString("DeliveryNumber");

            var out2 = this.HttpContext.Session.GetString("ListPurchaseOrderProduct");
            JsonResult res;
            JsonResult resultJson;

            if (out2 != null)
            {
                List<PurchaseOrderProduct<Guid>> ListProductAvaliable = JsonConvert.DeserializeObject<List<PurchaseOrderProduct<Guid>>>(out2);

                if (isExcel)
                {
                    var Context = new ExportDataContext();

                    // All four columns are typed as string, including Cantidad, so the export
                    // holds the quantity as text.
                    DataTable threeOneTable = new DataTable
                    {
                        Columns =
                            {
                              { "SKU", typeof(string)},
                              { "Nombre del Producto", typeof(string)},
                              { "Cantidad", typeof(string)},
                              { "Comentario", typeof(string)}
                            },
                        TableName = "OCoE"
                    };
                    

                    ListProductAvaliable.
                                ForEach(x => threeOneTable.Rows.Add(x.Domain.Product.ProductSKU, 
                                                                    x.Domain.Product.ProductName,
                                                                    x.Domain.PurchaseOrderProductQuantity,
                                                                    x.Domain.PurchaseOrderProductComment)
                                                                    );

                    // Create Excel in the memory stream
                    Context.ThreeOrders = this.DataTableToByteArray(threeOneTable);

                    await CreateTemplateProducts(new Guid(HttpContext.Session.GetString("SupplierID")), new Guid(HttpContext.Session.GetString("ContractID")));

                    // Price is reached through ContractProduct, BiddingOfferSupplier and
                    // ProductSupplierProduct, so every cart line needs that chain filled or the
                    // projection throws.
                    res = this.Json(new
                    {
                        success = true,
                        rows = ListProductAvaliable?.Select(r => new
                        {
                            r.Domain.PurchaseOrderProductID,
                            r.Domain.Product.ProductSKU,
                            r.Domain.Product.ProductName,
                            r.Domain.PurchaseOrderProductQuantity,
                            r.Domain.PurchaseOrderProductComment,
                            r.Domain.ContractProduct.BiddingOfferSupplier.ProductSupplierProduct.Price

                        }),
                       Context = Context
                    });
                    res.SerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();

                    return this.Ok(res);
                }

                // An empty DataSourceRequest applies no paging, sorting or filtering, so every
                // cleaned row is returned.
                resultJson = this.Json(await Kendo.Mvc.Extensions.QueryableExtensions.ToDataSourceResultAsync(await AddTotal(this._PurchaseOrderProductService.GetItemsProductClean(ListProductAvaliable)), new DataSourceRequest()));

            }
            else
            {
                // With no cart in session, the grid receives a result holding one empty object
                // instead of an empty list.
                resultJson = this.Json(new[] { new { } }.ToDataSourceResult(null));
            }
            

            // camelCase names are set on the result so that the client reads properties such as
            // productSKU.
            resultJson.SerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            return this.Ok(resultJson);
        }



        /// <summary>
        /// Requires "ListExcelPurchaseOrder" in session; the list is read, written back as JSON,
        /// and the call answers the JSON string "OK".
        /// </summary>
        [HttpPost]
        public JsonResult Deleteofxls([FromBody] Guid Id)
        {
            var data = JsonConvert.DeserializeObject<IEnumerable<Galsavel.Milefen.Core.Domain.PurchaseOrder.PurchaseOrder<Guid>>>(HttpContext.Session.GetString("ListExcelPurchaseOrder"));

            var newList = data.ToList();

            data = newList;

            HttpContext.Session.SetString("ListExcelPurchaseOrder", JsonConvert.SerializeObject(data));

            return Json("OK");

        }

        #region mis ordenes

        /// <summary>
        /// Returns as JSON the order text records that the service finds for the given order ID.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> IndexReceived(Guid Id)
        {
            IEnumerable <Core.Domain.PurchaseOrders<Guid>> Item = await this._PurchaseOrderService.GetPurchaseTextAsync (Id);

            return Json(Item);
        }

        /// <summary>
        /// Takes the Kendo batch edit sent under the "models" prefix and passes the whole batch to
        /// the service's Update as a single JSON array string. It answers "SuccessRequest" in every
        /// case, including when nothing was bound.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> UpdatePurchaseOrderProduct([Bind(Prefix = "models")]IEnumerable<PurchaseOrderProduct<Guid>> model)
        {
            if (model != null)
            {
                try
                {
                    PurchaseOrderProduct<Guid> State = model.FirstOrDefault();
                    string search2 = JsonConvert.SerializeObject(model);
                    var resultupd = _PurchaseOrderProductService.Update(search2);
                    var result = this.StatusCode(200);
                }
                catch (Exception ex)
                {

                    PurchaseOrderProduct<Guid> State = model.FirstOrDefault();
                    string search2 = JsonConvert.SerializeObject(model);
                    var resultupd = _PurchaseOrderProductService.Update(search2);
                    var result = this.StatusCode(200);
                }



                return Json("SuccessRequest");

            }
            return Json("SuccessRequest");
        }

        /// <summary>
        /// Same flow as UpdatePurchaseOrderProduct: the batch under "models" is serialized to one
        /// JSON string for Update, and the reply is always "SuccessRequest".
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> UpdateProduct([Bind(Prefix = "models")]IEnumerable<PurchaseOrderProduct<Guid>> model)
        {
            if (model != null)
            {
                try
                {
                    PurchaseOrderProduct<Guid> State = model.FirstOrDefault();
                    string search2 = JsonConvert.SerializeObject(model);
                    var resultupd = _PurchaseOrderProductService.Update(search2);
                    var result = this.StatusCode(200);
                }
                catch (Exception ex)
                {

                    PurchaseOrderProduct<Guid> State = model.FirstOrDefault();
                    string search2 = JsonConvert.SerializeObject(model);
                    var resultupd = _PurchaseOrderProductService.Update(search2);
                    var result = this.StatusCode(200);
                }



                return Json("SuccessRequest");

            }
            return Json("SuccessRequest");
        }

        /// <summary>
        /// Stamps the posted order with the server's local time as its received date, passes it
        /// through FiltrosViewModel, and saves it with UpdateOrder. The reply is status 200 with no
        /// body whether or not a model was posted.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> UpdDateReceived(
            [FromBody] PurchaseOrderViewModel model
        )
        {
            if (model != null)
            {
                model.Domain.PurchaseOrderReceivedDate = DateTime.Now;
                
                await this._PurchaseOrderService.UpdateOrder( await FiltrosViewModel(model.Domain));
                
                
            }
            return this.StatusCode(200);
        }

        /// <summary>
        /// Queries the service for the user's orders in the given status and looks up active
        /// suppliers by the session search key. The grid rows themselves come from the session
        /// cart, shaped with the incoming Kendo request's paging and sorting.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadViewPurchaseOrderCreated([DataSourceRequest]DataSourceRequest request, 
                                                                  Guid PurchaseOrderStatusID)
        {
            var userSessionCA = UserInformationUtils.GetADIdentifier(this.User);
            var numberData = this.HttpContext.Session.GetString("DeliveryNumber") == null ? "" : this.HttpContext.Session.GetString("DeliveryNumber");
            IEnumerable<PurchaseOrderProduct<Guid>> result = await this._PurchaseOrderService.GetMatch(
                                                                                      UserInformationUtils.GetIdentityID(this.User, this.HttpContext.Session),
                                                                                      1, //SEARCHAVAILABLE
                                                                                      PurchaseOrderStatusID);

            IEnumerable<SupplierProductSupplier<Guid>> supplierActive = await this._SupplierProductSupplierService.Search(this.HttpContext.Session.GetString(SessionExtensions.SearchProductKey));//Proveedores activos
            
            
            JsonResult res;
            
           var out2 = this.HttpContext.Session.GetString("ListPurchaseOrderProduct");
                JsonResult resultJsonslq;

                if (out2 != null)
                {
                    List<PurchaseOrderProduct<Guid>> ListProductAvaliable = JsonConvert.DeserializeObject<List<PurchaseOrderProduct<Guid>>>(out2);

                     // Unlike GridProducts, the caller's request is applied here, so the grid
                     // controls paging and sorting of the cart.
                     resultJsonslq = Json(ListProductAvaliable.ToDataSourceResult(request));

                }
                else
                {
                     // With no cart in session, the grid gets one empty object, matching the empty
                     // case in GridProducts.
                     resultJsonslq = Json(new[] { new { } }.ToDataSourceResult(request));
                }

            resultJsonslq.SerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();

            return this.Ok(resultJsonslq);
        }
        #endregion
    }
}
