/*
 * Turns uploaded Excel sheets into bidding-product records and saves them through _service, and
 * prepares the Power BI report page over workbooks found in the temp folder. The import methods
 * read the first worksheet with ClosedXML. Row 1 gives header text that either names
 * BiddingProduct properties or locates columns, and each later row becomes an object that is added
 * or updated once the whole sheet has been read. The report methods authenticate through
 * PowerBISingleton, find the report named "Bidding" in the configured workspace and get a View
 * embed token. They then read a few cells from a workbook named after the bidding Id and put the
 * token, the embed URL and those cells into TempData for the "PowerBiCharges" view. The remaining
 * actions serve the grid of products without offers and delete bidding work data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.ServiceModel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Models.Extender;
using Microsoft.Extensions.Configuration;
using ClosedXML.Excel;
using OfficeOpenXml;
using DataTable = System.Data.DataTable;
using ExcelDataReader;
using Kendo.Mvc.UI;
using Kendo.Mvc.Extensions;
using Microsoft.Rest;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Microsoft.PowerBI.Api.V2;
using Microsoft.PowerBI.Api.V2.Models;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        // Lists the Excel imports fill; models is set but not read.
        private List<Galsavel.Milefen.Core.Domain.Product.Product<Guid>> models;
        /// <summary>
        /// Rows built by the current import, waiting to be saved; each import method replaces it
        /// with a new list before reading, so it only ever holds the latest file's rows.
        /// </summary>
        private List<BiddingProduct<Guid>> modelsBiddingProduct;
        // Folder where the backend leaves the export workbooks the Power BI charge screens read.
        private readonly string path = Path.GetTempPath();
        /// <summary>
        /// Set only by SetupPowerBiApi and null before that, which is why each report method calls
        /// GetAccessToken and SetupPowerBiApi before touching _client.
        /// </summary>
        private PowerBIClient _client;

        /// <summary>
        /// Authenticates the shared PowerBISingleton; the report methods call it before
        /// SetupPowerBiApi.
        /// </summary>
        private void GetAccessToken()
        {
            PowerBISingleton.AuntenticarPowerBI();
        }

        private void SetupPowerBiApi()
        {
            // Stores the singleton's client in _client for the report and token calls that follow
            // in the same request.
            _client = PowerBISingleton._powerBIInfraestructure.GetPowerBIClient();
        }

        #region [Update]
        
        /// <summary>
        /// Imports awarded products for BiddingID. Each data row becomes a new BiddingProduct whose
        /// values are set by reflection from the header names, and whose status is the first one
        /// flagged finished. Nothing is added until every row has been parsed, so a bad cell
        /// anywhere throws before any save.
        /// </summary>
        private async Task ExecuteAwardMassive(IFormFile files, Guid BiddingID)
        {
            models = new List<Galsavel.Milefen.Core.Domain.Product.Product<Guid>>();
            modelsBiddingProduct = new List<BiddingProduct<Guid>>();
            
            // The upload is copied into memory so that it can be read more than once; it is
            // rewound before each reader.
            var stream = new MemoryStream();
            files.CopyTo(stream);
            stream.Position = 0; 
            ExcelPackage readFile = new ExcelPackage(stream);

            var properties = new List<string>();
            // The status list is loaded once and reused for every row.
            var data = (await _BiddingStatusService.GetList(auditLog)).Data;
            // Rewinds the stream so XLWorkbook reads the workbook from its first byte.
            stream.Position = 0;
            using (var excelWorkbook = new XLWorkbook(stream))
            {
                //Obtenemos el worksheet que corresponda
                var nonEmptyDataRows = excelWorkbook.Worksheet(1).RowsUsed();
                // RowsUsed skips empty rows, but the header test goes by RowNumber, so the header
                // must sit in sheet row 1. If it does not, properties stays empty and
                // properties[j] throws on the first data row.
                foreach (var dataRow in nonEmptyDataRows)
                {
                    // Header row: each cell's text is stored in column order and later used as the
                    // property name for that position.
                    if(dataRow.RowNumber() == 1){
                        int numCol = 1;
                        foreach(IXLCell item in dataRow.Cells()){
                            // Positions from 26 on read the header at numCol-26 instead; for
                            // example, position 27 stores the text of column 1.
                            if(numCol >= 26){
                                properties.Add(excelWorkbook.Worksheet(1).Cell(dataRow.RowNumber(), numCol-26)
                                .Value.ToString());
                            }else{
                                properties.Add(excelWorkbook.Worksheet(1).Cell(dataRow.RowNumber(), numCol)
                                .Value.ToString());
                            }
                            
                            numCol++;
                        }
                    }else{
                        // Each data row starts with an awarded quantity of zero and is tied to
                        // BiddingID.
                        var obj = new BiddingProduct<Guid>();
                        obj.BiddingProductAwardedQuantity = 0;
                        obj.Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>(){BiddingID=BiddingID};
                        // A new Guid is generated for every row, so rows are not matched to
                        // existing products.
                        obj.Product = new Galsavel.Milefen.Core.Domain.Product.Product<Guid>(){ProductID=Guid.NewGuid()};
                        PropertyInfo property = null;
                        // Only the first 18 header names are used, and the value for name j is in
                        // cell j+1. A header with fewer than 18 names makes properties[j] throw,
                        // and a name that matches no property makes GetProperty return null, so
                        // property.PropertyType throws.
                        for(int j = 0; j < 18; j++){
                            property = obj.GetType().GetProperty(properties[j]);
                            // Booleans are written as integers: "1" gives true, "0" gives false,
                            // and text that is not an integer throws FormatException.
                            if (property.PropertyType.FullName == "System.Boolean"){
                                System.Reflection.PropertyInfo pi = obj.GetType().GetProperty(properties[j]);
                                int index = j + 1;
                                // The loop stops at j = 17, so this branch does not run here and
                                // index stays j+1.
                                if(j >= 26){
                                    index = j-26;
                                }
                                pi.SetValue(obj, Convert.ToBoolean(int.Parse(
                                dataRow.Cell(index).Value.ToString())), null);
                            }else if (property.PropertyType == typeof(DateTime?)){
                                // Nullable dates are parsed with the current culture; an empty or
                                // unparsable cell throws.
                                property.SetValue(obj, DateTime.Parse(dataRow.Cell(j + 1).Value.ToString()), null);
                            }else if (property.PropertyType.FullName == "System.Guid"){
                                // Guid columns must hold Guid text; anything else makes the
                                // constructor throw.
                                property.SetValue(obj, new Guid(dataRow.Cell(j + 1).Value.ToString()), null);
                            }else{
                                System.Reflection.PropertyInfo pi = obj.GetType().GetProperty(properties[j]);
                                int index = j + 1;
                                if(j >= 26){
                                    index = j-26;
                                }
                                // An empty awarded unit price cell is set to 0 instead of being
                                // passed to the conversion below.
                                if(pi.Name == "BiddingProductAwardedUnitPrice" && dataRow.Cell(index).Value.ToString().Length <= 0){
                                    pi.SetValue(obj, 0, null);
                                }else{
                                    // Other columns are converted from the cell text to the
                                    // property type; for example, "12" in an int column gives 12,
                                    // and string properties keep the text unchanged.
                                    pi.SetValue(obj, Convert.ChangeType(dataRow.Cell(index).Value.ToString(), pi.PropertyType), null);
                                }
                            }
                        }
                        // Bidding is assigned again after the column loop, so the saved row always
                        // points at BiddingID. The status then becomes the first one flagged
                        // finished; if no status has that flag, FirstOrDefault gives null and
                        // reading BiddingStatusID throws.
                        obj.Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>(){BiddingID=BiddingID};
                        //CABLEADO
                        obj.BiddingStatus = new Galsavel.Milefen.Core.Domain.IFF.BiddingStatus<Guid>()
                        { BiddingStatusID=data.Where(bs=>bs.BiddingStatusFinished).FirstOrDefault().BiddingStatusID };
                        modelsBiddingProduct.Add(obj);

                    }
                }
            }
            // Rows are added one at a time. A failing Add stops the loop with the earlier rows
            // already saved, and both fault types are rethrown unchanged to the caller.
            try
            {
                //Insertamos la lista
                foreach(BiddingProduct<Guid> item in modelsBiddingProduct){
                    await _service.Add(auditLog, item);
                }
            }
            catch (FaultException<Galsavel.Milefen.Core.Rules.RuleException<Galsavel.Milefen.Core.Domain.Product.Product<Guid>>> dce)
            {
                throw;
            }
            catch (FaultException<ExceptionDetail> dce)
            {
                throw;
            }
        }
        /// <summary>
        /// Same flow as ExecuteAwardMassive, with these differences: solved, unsolved and awarded
        /// quantities all start at zero; headers are read without the position-26 shift; every
        /// value comes from cell j+1; an empty price gets no special case; and rows get the status
        /// flagged default.
        /// </summary>
        private async Task ExecuteChangeQuantityMassive(IFormFile files, Guid BiddingID)
        {
            models = new List<Galsavel.Milefen.Core.Domain.Product.Product<Guid>>();
            modelsBiddingProduct = new List<BiddingProduct<Guid>>();
            var stream = new MemoryStream();
            files.CopyTo(stream);
            stream.Position = 0; 
            ExcelPackage readFile = new ExcelPackage(stream);

            var properties = new List<string>();
            
            // Loaded once, so every row receives the same default status.
            var data = (await _BiddingStatusService.GetList(auditLog)).Data;
            stream.Position = 0;
            using (var excelWorkbook = new XLWorkbook(stream))
            {
                //Obtenemos el worksheet que corresponda
                var nonEmptyDataRows = excelWorkbook.Worksheet(1).RowsUsed();
                foreach (var dataRow in nonEmptyDataRows)
                {
                    // Each header cell's text is taken from the same column number it sits in.
                    if(dataRow.RowNumber() == 1){
                        int numCol = 1;
                        foreach(IXLCell item in dataRow.Cells()){
                            properties.Add(excelWorkbook.Worksheet(1).Cell(dataRow.RowNumber(), numCol)
                                .Value.ToString());
                            numCol++;
                        }
                    }else{
                        var obj = new BiddingProduct<Guid>();
                        obj.BiddingProductSolvedQuantity = 0;
                        obj.BiddingProductUnsolvedQuantity = 0;
                        obj.BiddingProductAwardedQuantity = 0;
                        obj.Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>(){BiddingID=BiddingID};
                        obj.Product = new Galsavel.Milefen.Core.Domain.Product.Product<Guid>(){ProductID=Guid.NewGuid()};
                        PropertyInfo property = null;
                        // The first 18 header names drive the reflection. A missing name or a name
                        // that matches no property throws, as in the award import.
                        for(int j = 0; j < 18; j++){
                            property = obj.GetType().GetProperty(properties[j]);
                            if (property.PropertyType == typeof(DateTime?)){
                                System.Reflection.PropertyInfo pi = obj.GetType().GetProperty(property.Name);
                                pi.SetValue(obj, DateTime.Parse(
                                dataRow.Cell(j + 1).Value.ToString()), null);
                            }else if (property.PropertyType.FullName == "System.Guid"){
                                System.Reflection.PropertyInfo pi = obj.GetType().GetProperty(property.Name);
                                pi.SetValue(obj, new Guid(
                                dataRow.Cell(j + 1).Value.ToString()), null);
                            }else if (property.PropertyType.FullName == "System.Boolean"){
                                System.Reflection.PropertyInfo pi = obj.GetType().GetProperty(property.Name);
                                // As in the award import, booleans must be "0" or "1"-style
                                // integers.
                                pi.SetValue(obj, Convert.ToBoolean(int.Parse(
                                dataRow.Cell(j + 1).Value.ToString())), null);
                            }else{
                                System.Reflection.PropertyInfo pi = obj.GetType().GetProperty(property.Name);
                                // Remaining types go through Convert.ChangeType on the cell text.
                                pi.SetValue(obj, Convert.ChangeType(dataRow.Cell(j + 1).Value.ToString(), pi.PropertyType), null);
                                
                                
                            }
                        }
                        // If no status is flagged default, FirstOrDefault gives null and the
                        // property access throws before the row is added.
                        obj.BiddingStatus = new Galsavel.Milefen.Core.Domain.IFF.BiddingStatus<Guid>()
                        { BiddingStatusID = data.Where(bs => bs.BiddingStatusDefault).FirstOrDefault().BiddingStatusID};
                        //CABLEADO
                        modelsBiddingProduct.Add(obj);
                    }
                    
                }
            }
            // Adds run after the whole sheet has been parsed; faults are rethrown, and rows added
            // before a failure stay saved.
            try
            {
                //Insertamos la lista
                foreach(BiddingProduct<Guid> item in modelsBiddingProduct){
                    await _service.Add(auditLog, item);
                }
                
            }
            catch (FaultException<Galsavel.Milefen.Core.Rules.RuleException<Galsavel.Milefen.Core.Domain.Product.Product<Guid>>> dce)
            {
                throw;
            }
            catch (FaultException<ExceptionDetail> dce)
            {
                throw;
            }
        }

        /// <summary>
        /// Prepares the report page for the workbook BiddingSystem_&lt;Id&gt;.xlsx in the temp
        /// folder; ExportProductQuality calls it with the bidding held in the session. The Power BI
        /// report lookup and token request come first, so a missing workbook fails only after those
        /// calls.
        /// </summary>
        private async Task ExecuteGenerateExcel(Guid Id)
        {
            GetAccessToken();
            SetupPowerBiApi();
            
            // Looks for a report named exactly "Bidding". If there is none, FirstOrDefault gives
            // null and reportSegmentation.Id throws on the next call.
            var reportSegmentation = (await _client.Reports.GetReportsAsync(Galsavel.Milefen.UI.WebAdmin.Helpers.BiddingSystemConstants.WorkspaceId))
            .Value.Where(r => r.Name == "Bidding").FirstOrDefault();
            // The embed token is requested with the "View" access level.
            GenerateTokenRequest generateTokenRequestParameters = new
            GenerateTokenRequest("View");
            var tokenResponseSegmentation = (await _client.Reports.GenerateTokenAsync(
                Galsavel.Milefen.UI.WebAdmin.Helpers.BiddingSystemConstants.WorkspaceId,
                reportSegmentation.Id, generateTokenRequestParameters));
            
            // The file name is the temp folder path followed by BiddingSystem_, the Id and .xlsx.
            var workbook = new XLWorkbook(path + ("BiddingSystem_"+Id.ToString()).ToString()+".xlsx");
            var nonEmptyDataRows = workbook.Worksheet(1).RowsUsed();
            // "-" is the value the view receives when the sheet has no data rows.
            TempData["SolicitudCompra"] = "-";
            // The break check runs after a row has been handled, so rows numbered 1 to 3 are read.
            // With rows 1, 2 and 3 present, SolicitudCompra ends up holding row 3's ninth cell.
            foreach (var dataRow in nonEmptyDataRows)
            {
                if(dataRow.RowNumber() == 1){
                    TempData["ProcesoDemandaNombre"] = "-";
                }else{
                    // The loop ends at j == 8, so its only effect is reading cell 9 of the row.
                    for(int j = 0; j < 22; j++){
                        if(j == 8){
                            TempData["SolicitudCompra"] = dataRow.Cell(9).Value.ToString();
                            break;
                        }
                    }
                }
                if(dataRow.RowNumber() > 2){
                    break;
                }
            }
            
            // The view reads the token and embed URL from TempData to embed the report.
            TempData["PowerBITokenCompra"] = tokenResponseSegmentation.Token;
            TempData["embedUrlCompra"] = reportSegmentation.EmbedUrl;
        }

        /// <summary>
        /// GET action that fills TempData from the quality workbook and renders the PowerBiCharges
        /// view.
        /// </summary>
        public async Task<IActionResult> ExportProductQualityMassive(Guid Id)
        {
            await ExecuteExportProductQualityMassive(Id);
            return View("PowerBiCharges");
        }

        /// <summary>
        /// Same steps as ExecuteGenerateExcel, but reads Calidad_&lt;Id&gt;.xlsx and also takes
        /// ManufacturerName from the header row.
        /// </summary>
        private async Task ExecuteExportProductQualityMassive(Guid Id)
        {
            GetAccessToken();
            SetupPowerBiApi();
            
            var reportSegmentation = (await _client.Reports.GetReportsAsync(Galsavel.Milefen.UI.WebAdmin.Helpers.BiddingSystemConstants.WorkspaceId))
            .Value.Where(r => r.Name == "Bidding").FirstOrDefault();
            GenerateTokenRequest generateTokenRequestParameters = new
            GenerateTokenRequest("View");
            var tokenResponseSegmentation = (await _client.Reports.GenerateTokenAsync(
                Galsavel.Milefen.UI.WebAdmin.Helpers.BiddingSystemConstants.WorkspaceId,
                reportSegmentation.Id, generateTokenRequestParameters));
            
            var workbook = new XLWorkbook(path + "Calidad_"+Id.ToString()+".xlsx");
            var nonEmptyDataRows = workbook.Worksheet(1).RowsUsed();
            TempData["SolicitudCompra"] = "-";
            foreach (var dataRow in nonEmptyDataRows)
            {
                if(dataRow.RowNumber() == 1){
                    TempData["ProcesoDemandaNombre"] = "-";
                    // Reduces to reading cell 7 of the header row into ManufacturerName.
                    for(int j = 0; j < 7; j++){
                        if(j == 6){
                            TempData["ManufacturerName"] = dataRow.Cell(7).Value.ToString();
                            break;
                        }
                    }
                }else{
                    for(int j = 0; j < 22; j++){
                        if(j == 8){
                            TempData["SolicitudCompra"] = dataRow.Cell(9).Value.ToString();
                            break;
                        }
                    }
                }
                if(dataRow.RowNumber() > 2){
                    break;
                }
            }
            
            TempData["PowerBITokenCompra"] = tokenResponseSegmentation.Token;
            TempData["embedUrlCompra"] = reportSegmentation.EmbedUrl;
        }
        /// <summary>
        /// Returns an empty JSON object when the import succeeds; any exception from the import
        /// reaches the caller.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> LoadProductQualityMassive(IFormFile files, Guid BiddingID)
        {
            await ExecuteProductQualityUpdate(files, BiddingID);
            return Json(new
            {
            });
        }

        /// <summary>
        /// Sets the quality assurance text of existing products. The bidding's products are loaded
        /// and copied into new objects with id, SKU, name and manufacturer. Each data row finds its
        /// product by the SKU in column 1 and takes column 7 as the new text, and the matched
        /// objects are then updated one by one.
        /// </summary>
        private async Task ExecuteProductQualityUpdate(IFormFile files, Guid BiddingID)
        {
            models = new List<Galsavel.Milefen.Core.Domain.Product.Product<Guid>>();
            modelsBiddingProduct = new List<BiddingProduct<Guid>>();
            //CASTEO CABCEERA TABLA BD
            var data = (await _service.ObtenerPorBiddingOrder(auditLog, BiddingID)).Select(item => new BiddingProduct<Guid>(){
                BiddingProductID = item.BiddingProductID,
                Product = new Product<Guid>(){ProductID = item.Product.ProductID, ProductSKU = item.Product.ProductSKU, ProductName = item.Product.ProductName, Manufacturer = item.Product.Manufacturer},
                ManufacturerID = item.Product.Manufacturer.ManufacturerID
            }).ToList();
            //CASTEOS FILE
            var stream = new MemoryStream();
            // Copied into memory and rewound so the workbook reads from the start.
            files.CopyTo(stream);
            stream.Position = 0; 
            ExcelPackage readFile = new ExcelPackage(stream);

            var properties = new List<string>();
            var excelWorkbook = new XLWorkbook(stream);
            //Obtenemos el worksheet que corresponda
            var nonEmptyDataRows = excelWorkbook.Worksheet(1).RowsUsed();
            foreach (var dataRow in nonEmptyDataRows)
            {
                // Header names are collected, but the data rows below use the fixed columns 1 and
                // 7.
                if(dataRow.RowNumber() == 1){
                    int numCol = 1;
                    foreach(IXLCell item in dataRow.Cells()){
                        properties.Add(excelWorkbook.Worksheet(1).Cell(dataRow.RowNumber(), numCol)
                            .Value.ToString());
                        numCol++;
                    }
                }else{
                    // The SKU must match exactly; First throws InvalidOperationException when the
                    // SKU is not among the bidding's products. A SKU listed twice adds the same
                    // object twice, so both updates carry the text from the later row.
                    data.Where(i=>i.Product.ProductSKU == dataRow.Cell(1).Value.ToString()).First().BiddingProductQualityAssurance = dataRow.Cell(7).Value.ToString();
                    modelsBiddingProduct.Add(data.Where(i=>i.Product.ProductSKU == dataRow.Cell(1).Value.ToString()).First());
                }
            }
            // Updates run only after every row has been matched; faults are rethrown after any
            // earlier updates have been saved.
            try
            {
                foreach(BiddingProduct<Guid> item in modelsBiddingProduct){
                    await _service.Update(auditLog, item);
                }
            }
            catch (FaultException<Galsavel.Milefen.Core.Rules.RuleException<Galsavel.Milefen.Core.Domain.Product.Product<Guid>>> dce)
            {
                throw;
            }
            catch (FaultException<ExceptionDetail> dce)
            {
                throw;
            }
        }

        /// <summary>
        /// Both values come from the path, for example
        /// /BiddingSystem/ExportRehabilitateMassive/&lt;Id&gt;/true for the simulated workbook.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{IsSimulated}")]
        public async Task<IActionResult> ExportRehabilitateMassive(Guid Id, bool IsSimulated)
        {
            await ExecuteExportRehabilitateMassive(Id, IsSimulated);
            return View("PowerBiCharges");
        }

        /// <summary>
        /// IsSimulated picks the workbook: Simulacion_&lt;Id&gt;.xlsx when true,
        /// Rehabilitacion_&lt;Id&gt;.xlsx otherwise. Both paths share the same token and row
        /// handling.
        /// </summary>
        private async Task ExecuteExportRehabilitateMassive(Guid Id, bool IsSimulated)
        {
            GetAccessToken();
            SetupPowerBiApi();
            
            var reportSegmentation = (await _client.Reports.GetReportsAsync(Galsavel.Milefen.UI.WebAdmin.Helpers.BiddingSystemConstants.WorkspaceId))
            .Value.Where(r => r.Name == "Bidding").FirstOrDefault();
            GenerateTokenRequest generateTokenRequestParameters = new
            GenerateTokenRequest("View");
            var tokenResponseSegmentation = (await _client.Reports.GenerateTokenAsync(
                Galsavel.Milefen.UI.WebAdmin.Helpers.BiddingSystemConstants.WorkspaceId,
                reportSegmentation.Id, generateTokenRequestParameters));
            // The simulated workbook also supplies ManufacturerName from header cell 13.
            if(IsSimulated){
                var workbook = new XLWorkbook(path + "Simulacion_"+Id.ToString()+".xlsx");
                var nonEmptyDataRows = workbook.Worksheet(1).RowsUsed();
                TempData["SolicitudCompra"] = "-";
                foreach (var dataRow in nonEmptyDataRows)
                {
                    if(dataRow.RowNumber() == 1){
                        TempData["ProcesoDemandaNombre"] = "-";
                        for(int j = 0; j < 13; j++){
                            if(j == 12){
                                TempData["ManufacturerName"] = dataRow.Cell(13).Value.ToString();
                                break;
                            }
                        }
                    }else{
                        for(int j = 0; j < 22; j++){
                            if(j == 8){
                                TempData["SolicitudCompra"] = dataRow.Cell(9).Value.ToString();
                                break;
                            }
                        }
                    }
                    if(dataRow.RowNumber() > 2){
                        break;
                    }
                }
            }else{
                // This path never sets ManufacturerName, so the view only has it if it was set
                // earlier.
                var workbook = new XLWorkbook(path + "Rehabilitacion_"+Id.ToString()+".xlsx");
                var nonEmptyDataRows = workbook.Worksheet(1).RowsUsed();
                TempData["SolicitudCompra"] = "-";
                foreach (var dataRow in nonEmptyDataRows)
                {
                    if(dataRow.RowNumber() == 1){
                        TempData["ProcesoDemandaNombre"] = "-";
                    }else{
                        for(int j = 0; j < 22; j++){
                            if(j == 8){
                                TempData["SolicitudCompra"] = dataRow.Cell(9).Value.ToString();
                                break;
                            }
                        }
                    }
                    if(dataRow.RowNumber() > 2){
                        break;
                    }
                }
            }
            // Set after either workbook has been read, so both views receive the same report and
            // token.
            TempData["PowerBITokenCompra"] = tokenResponseSegmentation.Token;
            TempData["embedUrlCompra"] = reportSegmentation.EmbedUrl;
        }

        /// <summary>
        /// Expects the upload in the form field "files" and saves the values as offered.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> LoadRehabilitateMassive(IFormFile files, Guid BiddingID)
        {
            //CUANDO LLAMAMOS A UN NOT
            await ExecuteProductRehabilitateMassive(files, BiddingID, false);
            return Json(new
            {
            });
        }
        /// <summary>
        /// The upload field must be named "filesNot" to bind here; the values are saved as
        /// simulated.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> LoadRehabilitateMassiveSimulated(IFormFile filesNot, Guid BiddingID){
            //CUANDO LLAMAMOS A UNA SIMULACION
            await ExecuteProductRehabilitateMassive(filesNot, BiddingID, true);
            return Json(new
            {
            });
        }

        /// <summary>
        /// Sets the effective wages of existing products from a sheet. The SKU and SALARIO_EFECTIVO
        /// columns are found by their header text, and each data row's value is parsed and set on
        /// the product with that SKU. The products are then saved with UpdateSimulated or
        /// UpdateOffered, depending on IsSimulated.
        /// </summary>
        private async Task ExecuteProductRehabilitateMassive(IFormFile files, Guid BiddingID, bool IsSimulated)
        {
            models = new List<Galsavel.Milefen.Core.Domain.Product.Product<Guid>>();
            modelsBiddingProduct = new List<BiddingProduct<Guid>>();
            //CASTEO CABCEERA TABLA BD
            var data = (await _service.ObtenerPorBiddingOrder(auditLog, BiddingID)).Select(item => new BiddingProduct<Guid>(){
                BiddingProductID = item.BiddingProductID,
                Product = new Product<Guid>(){ProductID = item.Product.ProductID, ProductSKU = item.Product.ProductSKU, ProductName = item.Product.ProductName, Manufacturer = item.Product.Manufacturer},
                ManufacturerID = item.Product.Manufacturer.ManufacturerID
            }).ToList();
            //CASTEOS FILE
            var stream = new MemoryStream();
            files.CopyTo(stream);
            stream.Position = 0; 
            ExcelPackage readFile = new ExcelPackage(stream);

            var properties = new List<string>();
            var excelWorkbook = new XLWorkbook(stream);
            //Obtenemos el worksheet que corresponda
            var nonEmptyDataRows = excelWorkbook.Worksheet(1).RowsUsed();
            // Column numbers are found from the header text and stay 0 when the header lacks that
            // exact text.
            int Sku = 0;
            int Name = 0;
            int EE = 0;
            foreach (var dataRow in nonEmptyDataRows)
            {
                if(dataRow.RowNumber() == 1){
                    int numCol = 1;
                    foreach(IXLCell item in dataRow.Cells()){
                        // Matches are exact and case-sensitive; for example, "SKU" in column 3
                        // sets Sku to 3.
                        if(item.Value.ToString().Equals("SKU")){
                            Sku = numCol;
                        }else if(item.Value.ToString().Equals("NOMBRE_PRODUCTO")){
                            Name = numCol;
                        }else if(item.Value.ToString().Equals("SALARIO_EFECTIVO")){
                            EE = numCol;
                        }
                        properties.Add(excelWorkbook.Worksheet(1).Cell(dataRow.RowNumber(), numCol)
                            .Value.ToString());
                        numCol++;
                    }
                }else{
                    // The value is parsed with the current culture's number format; an empty or
                    // non-numeric cell throws FormatException. An unmatched SKU makes First throw.
                    data.Where(i=>i.Product.ProductSKU == dataRow.Cell(Sku).Value.ToString()).First().BiddingProductEffectiveWages = 
                        Double.Parse(dataRow.Cell(EE).Value.ToString());
                    modelsBiddingProduct.Add(data.Where(i=>i.Product.ProductSKU == dataRow.Cell(Sku).Value.ToString()).First());
                }
            }
            // One flag chooses the save method for all rows; faults are rethrown once any earlier
            // rows have been saved.
            try
            {
                foreach(BiddingProduct<Guid> item in modelsBiddingProduct){
                    if(IsSimulated){
                        await _service.UpdateSimulated(auditLog, item);
                    }else{
                        await _service.UpdateOffered(auditLog, item);
                    }
                }
            }
            catch (FaultException<Galsavel.Milefen.Core.Rules.RuleException<Galsavel.Milefen.Core.Domain.Product.Product<Guid>>> dce)
            {
                throw;
            }
            catch (FaultException<ExceptionDetail> dce)
            {
                throw;
            }
        }
        
        #endregion

        /// <summary>
        /// Saves one grid row. An empty BiddingProductID means a new row, which is added under a
        /// Create audit entry; otherwise the row is updated under an Update audit entry. The
        /// refreshed list of products without offers is then returned, which needs model.Bidding to
        /// be set.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> UpdateProductNotOffered([DataSourceRequest]DataSourceRequest request,
                Galsavel.Milefen.Core.Domain.Bidding.BiddingProduct<Guid> model)
        {   
            try
            {
                if (model.BiddingProductID == Guid.Empty)
                {
                    auditLog.SetValues(auditLog, Entity.BiddingProduct, Action.Create);
                    await _service.Add(auditLog, model);
                }
                else
                {
                    auditLog.SetValues(auditLog, Entity.BiddingProduct, Action.Update);
                    await _service.Update(auditLog, model);
                }
                // Returns the refreshed grid data rather than the saved row, so the grid reloads
                // from the server.
                return (ActionResult)await GetProductsNotOffered(request, model.Bidding.BiddingID);
            }
            catch (FaultException<Galsavel.Milefen.Core.Rules.RuleException<Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>>> dce)
            {
                // Rule failures become a 500 response carrying the list of error messages; other
                // service faults return only the message.
                return StatusCode(500, dce.Detail.Errors.Select(e => e.ErrorMessage));
            }
            catch (FaultException<ExceptionDetail> dce)
            {
                return StatusCode(500, dce.Message);
            }
        }

		/// <summary>
		/// Grid read that passes Kendo's paging, sorting and filter request to the service through
		/// CreateOptionsFromRequest, with textsearch as the fields that text search covers.
		/// </summary>
		public async Task<IActionResult> GetProductsNotOffered([DataSourceRequest] DataSourceRequest request, Guid BiddingID)
		{
			List<string> textsearch = new List<string>() { "ProductSKU", "ProductName", "CategoryName", "BiddingProductDeliveryDate", "BiddingProductQuantity", "BiddingProductComment", "Marca","Marca Requerida" };
			// Same as GetProductsOffered, but "Sin Oferta" selects products without offers, and brand columns
			// are searchable too.
			GridResult<BiddingProduct<System.Guid>> Result = await _service.GetListByOtherValues(auditLog, BiddingID, Guid.Empty, "Sin Oferta", _GridInfraestructure.CreateOptionsFromRequest(request, textsearch));

			// Wraps the page of data and the overall total in Kendo's DataSourceResult shape so
			// the grid can page.
			DataSourceResult result = new DataSourceResult
			{
				Data = Result.Data,
				Total = Result.Total
			};

			return Json(result);
		}

        /// <summary>
        /// Deletes the work data carried in the request body and returns 204 with no content; rule
        /// faults return 500 with the error messages.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> DeleteBiddingWorkData([FromBody] BiddingProductViewModel model)
        {
            try
            {
                auditLog.SetValues(auditLog, Entity.BiddingWorkData, Action.Delete);
                await _BiddingWorkDataService.Remove(auditLog, model.Domain);

                return StatusCode((int)HttpStatusCode.NoContent);
            }
            catch (FaultException<Galsavel.Milefen.Core.Rules.RuleException<Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>>> dce)
            {
                return StatusCode(500, dce.Detail.Errors.Select(e => e.ErrorMessage));
            }
            catch (FaultException<ExceptionDetail> dce)
            {
                return StatusCode(500, dce.Message);
            }
            
        }
    }
}
