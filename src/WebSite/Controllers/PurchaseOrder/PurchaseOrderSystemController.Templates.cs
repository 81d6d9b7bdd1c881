/*
 * Serves the purchase-order creation screens and their Excel import helpers. View actions fill a
 * PurchaseOrderViewModel with membership data for one module view and return a partial view; other
 * actions set the shared auditLog field with SetValues and then call a service. Import state lives
 * in the session: Create resets the product list and token, LoadTemplateProducts reads SupplierID
 * and ContractID, and Filter reads Err. Service faults (FaultException) become status 505 with
 * their message, and any other exception becomes status 500.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using DevExpress.XtraReports.UI;
using ExcelDataReader;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.UI.WebAdmin.Extensions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using WebSite.Models.Extender;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.Feature;
using System.Collections.Generic;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.DataValidation;
using Galsavel.Milefen.Core.Domain.Company;
using Action = Galsavel.Milefen.Core.Audit.Action;
namespace WebSite.Controllers.PurchaseOrder
{
    public partial class PurchaseOrderSystemController : BaseController
    {
        /// <summary>
        /// Prepares the new-order view: it resets the import session state and sets auto_code from
        /// the automatic-numbering configuration entry.
        /// </summary>
        public async Task<IActionResult> Create()
        {
            try
            {
                var vm = new PurchaseOrderViewModel();
                // Setting Values for Create List for Import and edit.
                HttpContext.Session.SetString("ListExcelPurchaseOrder", JsonConvert.SerializeObject(new List<PurchaseOrderProduct<Guid>>()));
                // A fresh GUID is stored on every call, so a token from an earlier visit is always
                // replaced.
                HttpContext.Session.SetString("TokenCreateXLS", Guid.NewGuid().ToString());
                //validation for number order
                var AutoCode = await _ConfigurationTableService.GetListByOtherValues(auditLog, Guid.Empty, Guid.Empty, "ConsecutivoAutomaticoOrdenDeCompra");
                bool codeValidation = false;
                // Only the exact string "1" enables automatic numbering, so "0", "true" or " 1"
                // all leave auto_code false; if Data is empty, FirstOrDefault yields null and the
                // call throws, ending in the 500 branch.
                if (AutoCode.Data.FirstOrDefault().FeatureConfigurationCompanyValue.Equals("1"))
                {
                    codeValidation = true;
                }
                vm.auto_code = codeValidation;

                vm.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Compras, Vistas.Nueva_Cotizacion);
                return PartialView(vm);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // Faults from the service layer return only their message, under status 505 rather
                // than 500.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                // Other failures return the exception object itself as the 500 response body.
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Sets the audit entry to list-on-success, then asks the product service for this supplier
        /// and contract; nothing is returned to the caller.
        /// </summary>
        public async Task CreateTemplateProducts(Guid SupplierID, Guid ContractID)
        {
            auditLog.SetValues(auditLog, Entity.PurchaseOrderProduct, Action.List, Fact.Success, User.GetADUserEmail());
            await _serviceproduct.GetProductsForPurchaseOrder(auditLog, SupplierID, ContractID, User.GetADUserEmail());
        }

        public async Task<IActionResult> RejectPurchaseOrderProduct(string Justification, Guid ProductID, Guid Id, Guid SupplierId, string PurchaseOrderName)
        {
            // Collects the rejection data as named values for the product service.
            Dictionary<string, object> update = new Dictionary<string, object>();
            update["Justification"] = Justification;
            update["PurchaseOrderProductID"] = ProductID;
            update["PurchaseOrderID"] = Id;
            update["SupplierID"] = SupplierId;
            // The rejecting party is always recorded as "Admin".
            update["Makes"] = "Admin";
            // The name arrives with "¬" in place of "/", so "OC¬12" reaches the service as
            // "OC/12"; a null name throws before the try block, outside both handlers.
            update["PurchaseOrderName"] = PurchaseOrderName.Replace("¬","/");
            try
            {
                auditLog.SetValues(auditLog, Entity.PurchaseOrder, Action.Update, Fact.Success, User.GetADUserEmail());
                await _serviceproduct.RejectPurchaseOrderProducts(auditLog, update);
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

        //Método que permite procesar cada archivo cargado en el servidor.
        public async Task UploadProducts(List<PurchaseOrderProduct<Guid>> orders)
        {            
                // This audit entry is set to Failed before the upload runs, while the other
                // actions here set Success.
                auditLog.SetValues(auditLog, Entity.PurchaseOrder, Action.Create, Fact.Failed, User.GetADUserEmail());
                // Passes the rows together with the user's directory identifier and email for the
                // bulk load.
                await _service.CargueArchivo(auditLog, orders, User.GetADIdentifier(), User.GetADUserEmail());
        }

        public async Task GeneratePurchaseOrderTemplate()
        {
            auditLog.SetValues(auditLog, Entity.PurchaseOrder, Action.List, Fact.Success, User.GetADUserEmail());
            await _service.GeneratePurchaseOrderTemplate(auditLog, User.GetADUserEmail());
        }
        /// <summary>
        /// Builds the bulk-import workbook entirely in memory and returns it as a download; nothing
        /// is written to disk.
        /// </summary>
        public IActionResult GetTemplate()
        {
            
            string fileName = "Plantilla Creación Masiva de Ordenes de Compra.xlsx";
            var workbook = new MemoryStream();

                    using (ExcelPackage excel = new ExcelPackage(workbook))
                    {
                        var memoryStream = new MemoryStream();

                        ExcelWorksheet worksheet = excel.Workbook.Worksheets.Add("Productos");

                        // The columns ExtractProducts reads (UploadAsync).
                        worksheet.Cells[1, 1].Value = "SKU Producto";
                        worksheet.Cells[1, 2].Value = "Cantidad";
                        worksheet.Cells[1, 3].Value = "Comentario";
                        worksheet.Cells[1, 4].Value = "Proveedor";
                        worksheet.Cells[1, 5].Value = "Orden de compra";
                        worksheet.Cells[1, 6].Value = "Motivo";
                        worksheet.Cells[1, 7].Value = "Comentario motivo";

                        // Runs for columns 1 through 7, the same A–G range as the header texts and
                        // the filter.
                        for (int i = 1; i < 8; i++)
                        {
                            worksheet.Cells[1, i].Style.Fill.PatternType = ExcelFillStyle.Solid;
                            worksheet.Cells[1, i].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.DarkBlue);
                            worksheet.Cells[1, i].Style.Font.Color.SetColor(System.Drawing.Color.White);
                        }

                        // The rule covers quantity cells from row 2 to row 8000; rows after 8000
                        // get no validation.
                        var validation = worksheet.DataValidations.AddIntegerValidation("B2:B8000");

                        // Integer only
                        validation.ShowErrorMessage = true;
                        // With the stop style and greater-or-equal 1, Excel blocks entries such as
                        // 0, -3 or 2.5 and shows this title and message.
                        validation.ErrorStyle = ExcelDataValidationWarningStyle.stop;
                        validation.ErrorTitle = "Dato Inválido";
                        validation.Error = "Cantidad no entera";
                        validation.Operator = ExcelDataValidationOperator.greaterThanOrEqual;
                        validation.Formula.Value = 1;
                        //set the first row as filter
                        worksheet.Cells["A1:G1"].AutoFilter = true;

                        //Manually adjust columns width
                        worksheet.Column(1).Width = 30;
                        // Widths are set only for columns A–D; columns E–G keep Excel's default
                        // width.
                        worksheet.Column(2).Width = 100;
                        worksheet.Column(3).Width = 20;
                        worksheet.Column(4).Width = 80;

                        // The package is saved into the same stream it was opened on, and ToArray
                        // copies the whole buffer no matter where the stream position is.
                        excel.SaveAs(workbook);

                        return File(workbook.ToArray(), "application/excel", fileName);
                    }
        }

        public async Task<IActionResult> GetFormatPurchaseOrderFile()
        {
            // Template generation is started without being awaited, so "ok" can be sent before it
            // finishes.
            GeneratePurchaseOrderTemplate();

            return Json("ok");
        }
        public async Task<IActionResult> LoadTemplateProducts()
        {
            // Both session values must already be set, because a missing key makes Guid.Parse
            // throw. The template call is awaited, so the "OK" reply is sent only after product
            // loading finishes.
            await CreateTemplateProducts(Guid.Parse(HttpContext.Session.GetString("SupplierID")), Guid.Parse(HttpContext.Session.GetString("ContractID")));

            return Json("OK");
        }
        public async Task<IActionResult> Filter(bool isExcel)
        {
            try
            {
                var vm = new PurchaseOrderViewModel();
                // Only the exact session value "Error" sets the flag; a missing key or any other
                // text leaves ExcelError false.
                if (HttpContext.Session.GetString("Err") == "Error")
                {
                    vm.ExcelError = true;
                }
                else
                {
                    vm.ExcelError = false;
                }

                // isExcel tells the view whether it is being shown for an Excel import.
                vm.Excel = isExcel;
                vm.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Compras, Vistas.Cotizaciones);
                return PartialView(vm);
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

        /// <summary>
        /// Opens the line-entry view; the incoming Id is stored as the order status ID, not as an
        /// order ID.
        /// </summary>
        public async Task<IActionResult> CreateLine(Guid Id)
        {
            try
            {
                var vm = new PurchaseOrderViewModel();
                vm.PurchaseOrderStatusID = Id;
                vm.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Compras, Vistas.Detalle_Cotizacion);
                return PartialView(vm);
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

        /// <summary>
        /// The Id comes from the URL path, for example PurchaseOrderSystem/Edit/{guid}; text that
        /// is not a GUID fails to bind.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}")]
        public async Task<IActionResult> Edit(Guid Id)
        {
            try
            {
                var vm = new PurchaseOrderViewModel();
                // The loaded order goes unchanged into the grid details; the membership lookup
                // runs only after the order has loaded.
                var order = await _service.GetPurchaseOrderById(auditLog, Id);
                vm.PurchaseOrderGridDetails = order;
                vm.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Compras, Vistas.Editar_Cotizacion);
                return PartialView(vm);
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
