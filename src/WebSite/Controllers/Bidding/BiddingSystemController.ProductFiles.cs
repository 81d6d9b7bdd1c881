/*
 * Turns an uploaded .xlsx sheet, row by row, into bidding products tied to the bidding id and
 * token held in session, and also stores the resulting list in session as JSON. Other actions ask
 * the product service to build Excel files and ask the bidding service to export a bidding.
 * Several actions return partial views whose models carry the membership data for the user's role
 * and view. Grid data for last purchases is fetched, kept in session and paged by Kendo against
 * the grid request.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using ExcelDataReader;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Product;
using System.Security.Claims;
using System.ServiceModel;
using Microsoft.AspNetCore.Authentication.Cookies;
using DevExpress.XtraReports.UI;
using WebSite.Models.Extender;
using System.Text;
using Galsavel.Milefen.UI.WebAdmin.Models.Extender;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        /// <summary>
        /// Passes Guid.Empty as the third argument, together with the audit log and the user's AD
        /// identifier and email.
        /// </summary>
        private async Task<GridResult<Product<Guid>>> GetListProducts()
        {
            return await _ProductService.GetListByOtherValues(auditLog, User.GetADIdentifier(), Guid.Empty, User.GetADUserEmail());
        }

        /// <summary>
        /// Returns nothing to the client. The audit log is filled with the view action and the
        /// user's email first, so the export call carries those values.
        /// </summary>
        public async Task Export(Guid Id)
        {


            auditLog.SetValues(auditLog, Entity.References, Galsavel.Milefen.Core.Audit.Action.View, Fact.UserCategory, User.GetADUserEmail());

            await _serviceBidding.ExportBidding(auditLog, Id, User.GetADUserEmail());

        }


        /// <summary>
        /// Reads the first sheet by column position: SKU, name, quantity, comments, delivery date,
        /// manufacturer name and a required flag. Rows are appended to _listproducts, which is
        /// saved in session under "Productss" and returned. A missing file or a name not ending in
        /// .xlsx skips parsing, but the list is still saved and returned.
        /// </summary>
        public async Task<List<BiddingProduct<Guid>>> GetFileProducts(IFormFile file)
        {
            var _list = new Product<Guid>();
            var _listManuf = _ManufacturerService.ManufacturerList;

            // Spaces are removed and the name is lowered before the check, so "Products .XLSX"
            // passes.
            if (file != null && file.FileName.Replace(" ", "").ToLower().EndsWith(".xlsx"))
            {
                using (var reader = ExcelReaderFactory.CreateReader(file.OpenReadStream()))
                {
                    // UseHeaderRow makes the first sheet row the column names, so the cells below
                    // it are read through those names.
                    var result = reader.AsDataSet(new ExcelDataSetConfiguration()
                    {
                        ConfigureDataTable = _ => new ExcelDataTableConfiguration
                        {
                            UseHeaderRow = true
                        }
                    });

                    var dt = result.Tables[0];

                    // A sheet with any column count other than seven returns the list at once,
                    // without writing it to session.
                    if (dt.Columns.Count != 7)
                    {
                        return _listproducts;
                    }

                    string _Comments = string.Empty;
                    // These are the defaults each row starts from, and a row's empty cells keep
                    // them. Taking the Date part keeps the fixed default date at midnight.
                    DateTime _DeliveryDate = DateTime.Parse("01/01/1753");
                    _DeliveryDate = _DeliveryDate.Date;

                    int _Quantity = 0;
                    Guid _Manufacturer = Guid.Empty;
                    bool _Required = false;

                    foreach (DataRow row in dt.Rows)
                    {
                        // Rows with an empty quantity cell are skipped whole, even when they have
                        // a SKU.
                        if (!string.IsNullOrEmpty(row[dt.Columns[2].ColumnName].ToString())) // validar que la cantidad no sea nula o vacio
                        {
                            if (!string.IsNullOrEmpty(row[dt.Columns[2].ColumnName].ToString())) // validar que la cantidad no sea nula o vacio
                            {
                                // int.Parse throws on a cell such as "3.5" or "abc", which ends
                                // the whole upload with an exception.
                                _Quantity = int.Parse(row[dt.Columns[2].ColumnName].ToString());
                            }

                            if (!string.IsNullOrEmpty(row[dt.Columns[3].ColumnName].ToString())) // validar que los comentarios no sea nulo o vacio
                            {
                                _Comments = row[dt.Columns[3].ColumnName].ToString();
                            }

                            if (!string.IsNullOrEmpty(row[dt.Columns[4].ColumnName].ToString())) // validar que la fecha no sea nulo o vacio
                            {
                                // DateTime.Parse uses the current culture, so the same cell text
                                // can give a different date, or throw, depending on the server's
                                // culture.
                                _DeliveryDate = DateTime.Parse(row[dt.Columns[4].ColumnName].ToString());
                            }

                            if (!string.IsNullOrEmpty(row[dt.Columns[5].ColumnName].ToString()))
                            {
                                // GetGuidFromName turns the manufacturer name into an id, while an
                                // empty cell falls back to a fixed id.
                                _Manufacturer = GetGuidFromName(row[dt.Columns[5].ColumnName].ToString());
                            }
                            else
                            {
                                _Manufacturer = new Guid("CE84E212-1830-423F-B9AE-577EDA267B57");   //NO APLICA
                            }

                            if (!string.IsNullOrEmpty(row[dt.Columns[6].ColumnName].ToString()))
                            {
                                // Only the text "si", in any letter case, gives true; any other
                                // text gives false.
                                _Required = row[dt.Columns[6].ColumnName].ToString().ToUpper() == "SI" ? true : false;
                            }

                            // A row is added only when it has a SKU; the name in column 1 is
                            // copied as is, even if empty.
                            if (!string.IsNullOrEmpty(row[dt.Columns[0].ColumnName].ToString()))// validar que el sku no sea nulo o vacio
                            {
                                // The bidding id and the token both come from session. If either
                                // key is missing, GetString returns null and the ToString call on
                                // it throws, so both must be stored before an upload.
                                _listproducts.Add(new BiddingProduct<Guid>()
                                {
                                    BiddingProductID = Guid.NewGuid(),
                                    Bidding = new Bidding<Guid>()
                                    {
                                        BiddingID = Guid.Parse(HttpContext.Session.GetString("BiddingID").ToString())
                                    },
                                    Product = new Product<Guid>()
                                    {
                                        ProductSKU = row[dt.Columns[0].ColumnName].ToString(),
                                        ProductName = row[dt.Columns[1].ColumnName].ToString()
                                    },
                                    BiddingProductQuantity = _Quantity,
                                    BiddingProductComment = _Comments,
                                    BiddingProductDeliveryDate = _DeliveryDate,
                                    ManufacturerID = _Manufacturer,
                                    ManufacturerRequired = _Required,
                                    Identifier = Guid.Parse(HttpContext.Session.GetString("Token").ToString())
                                });

                                //RESET VALORES
                                _Comments = string.Empty;
                                // These values are reset after each added row, so the next row
                                // starts from the same defaults and not from the values just used.
                                _DeliveryDate = DateTime.Parse("01/01/1753");
                                _DeliveryDate = _DeliveryDate.Date;

                                _Quantity = 0;
                                _Manufacturer = Guid.Empty;
                                _Required = false;

                            }


                        }

                    }


                }


            }



            // The list is serialized only after parsing, so the session copy matches the returned
            // list.
            HttpContext.Session.SetString("Productss", JsonConvert.SerializeObject(_listproducts));
            return _listproducts;
        }

        public async Task<IActionResult> GenerateFileProducts()
        {

            try
            {

                // The product template is built by the product service (GenerateExcel of .3 is the other copy's).
                await _ProductService.CreateTemplate(auditLog, User.GetADUserEmail(), false);
                // Passing false to CreateTemplate is the only difference from
                // ExecuteGetProducsFile apart from error handling.
                return Json("ok");

            }
            catch (Exception ex)
            {
                // Any exception becomes status 505, with only its message as the body.
                return StatusCode(505, ex.Message);

            }

        }

        public async Task<IActionResult> ExecuteGetProducsFile()
        {
            // The file of the catalogue's products, built by the product service.
            await _ProductService.CreateTemplate(auditLog, User.GetADUserEmail(), true);
            // This action has no try block, so a failure in CreateTemplate reaches the caller as
            // an unhandled exception.
            return Json("ok");
        }

        /// <summary>
        /// Both GUIDs are route segments, so a request missing either one does not match this
        /// action.
        /// </summary>
        [HttpGet("[controller]/[action]/{CategoryID}/{BiddingStatusID}")]
        public async Task<IActionResult> Information(Guid CategoryID, Guid BiddingStatusID)
        {
            try
            {

                var model = new BiddingViewModel();
                model.CategoryID = CategoryID;
                model.BiddingStatusID = BiddingStatusID;

                // Membership data for the user's role and the Bidding view goes into the model for
                // the partial view to use.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.References, Vistas.Bidding);

                // Its own view: "Information" is the product information of .9's action.
                return PartialView("InformationBidding", model);
            }

            catch (FaultException<ExceptionDetail> ex)
            {
                // Service faults are caught before the general catch and answered with 505 and
                // their message. Any other exception is returned with status 500, with the
                // exception object itself as the body.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

        }

        public async Task<IActionResult> Dialog(Guid Id)
        {
            var model = new BiddingViewModel();
            var _Entity = await _serviceBidding.Get(auditLog, Id);

            // StatusBidding just mirrors whether the bidding's current status is locked.
            if (_Entity.BiddingStatus.BiddingStatusLock)
            {
                model.StatusBidding = true;
            }
            else
            {
                model.StatusBidding = false;
            }

            

            // Identifier and BiddingID both receive the same bidding id.
            model.Identifier = Id;
            model.BiddingID = Id;

            model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.References, Vistas.BiddingDialog);

            return PartialView(model);

        }

        public async Task<IActionResult> Productos(Guid ProductID, Guid BiddingID, bool Lock, bool EnableToEditBiddingStatus)
        {
            try
            {
                var model = new BiddingOfferSupplierViewModel();

                model.ProductID = ProductID;
                model.BiddingID = BiddingID;
                // The Lock flag from the request is stored as LockConcurrence, and
                // EnableToEditBiddingStatus is copied unchanged.
                model.LockConcurrence = Lock;

                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.References, Vistas.BiddingProducts);

                model.EnableToEditBiddingStatus = EnableToEditBiddingStatus;

                return PartialView(model);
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

        public async Task<IActionResult> LastPuechases([DataSourceRequest] DataSourceRequest request,Guid BiddingID, Guid ProductID )
        {

            // The "UltimaCompra" text is passed to the service along with the bidding and product
            // ids.
            var _Last = await _BiddingOfferSupplier.GetListByOtherValues(auditLog, BiddingID, ProductID, "UltimaCompra");

            // The whole result is stored in session under "Last" before any paging, so the session
            // copy holds every row returned.
            HttpContext.Session.SetString("Last", JsonConvert.SerializeObject(_Last));

            // ToDataSourceResult applies the grid request's paging, sorting and filtering to the
            // fetched rows in memory.
            return Json(_Last.Data.ToDataSourceResult(request));
        }
    }

}
