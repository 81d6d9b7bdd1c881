/*
 * Serves purchase-order detail screens and two Excel upload paths, with the HTTP session as their
 * shared state. The detail actions load an order, turn its status flags into view flags, attach
 * permission sets and return a partial view. UpLoadFileProduct converts an uploaded sheet to XML
 * through GetXML, has the product service resolve it against the session's "ContractID", and
 * stores the result under "ListPurchaseOrderProduct". ReadPurchaseOrderProduct then reads that
 * list back, merges rows from "POPExcel", drops SKUs listed in "purchaseorderproduct" and serves
 * it to a Kendo grid. UploadAsync reads the first worksheet, maps its columns through
 * ExtractProducts and passes the rows to UploadProducts.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using WebSite.Models.Extender;
using System.Collections.Generic;
using ExcelDataReader;
using System.Linq;
using System.Data;
using Newtonsoft.Json;
using System.ServiceModel;
using Galsavel.Milefen.Core.Domain.Contract;
using System.Text;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Domain.IFF;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Microsoft.AspNetCore.Hosting;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Core = Galsavel.Milefen.Core;

namespace WebSite.Controllers.PurchaseOrder
{
    public partial class PurchaseOrderSystemController : BaseController
    {

        #region Action Detail
        /// <summary>
        /// Detail access and load structure 
        /// </summary>
        /// <param name="Id">Query Purchase Order Number through id</param>
        public async Task<IActionResult> _DetailPurchaseOrdrn(Guid Id)
        {
            try
            {
                PurchaseOrderViewModel View = new PurchaseOrderViewModel();
                View.Identifier = Id;
                var Query = await this._service.Get(auditLog, Id);
                // Dereferences the order's contract and bidding; an order without either throws a
                // NullReferenceException, which the message test below turns into the JSON text
                // rather than a 500.
                View.BiddingID = Query.Contract.Bidding.BiddingID;
                // Set explicitly before the status tests, so any status outside the four listed
                // ones leaves cancellation off.
                View.PurchaseOrderCanceled = false;

                // Orders in Default, Agree, Read or Created status get PurchaseOrderCanceled =
                // true. The flag is set, not cleared, when any one of these matches.
                if (Query.PurchaseOrderStatus.PurchaseOrderStatusDefault || Query.PurchaseOrderStatus.PurchaseOrderStatusAgree ||
                    Query.PurchaseOrderStatus.PurchaseOrderStatusRead || Query.PurchaseOrderStatus.PurchaseOrderStatusCreated)
                {
                    View.PurchaseOrderCanceled = true;
                }

                // Partial-sent or completed orders allow product editing. When neither matches,
                // EditProducts keeps the view model's default.
                if (Query.PurchaseOrderStatus.PurchaseOrderStatusPartialSended || Query.PurchaseOrderStatus.PurchaseOrderStatusCompleted)
                {
                    View.EditProducts = true;
                }

                // The logistic-operator flag comes from the first company returned, not from the
                // order's own supplier or contract.
                Core.Domain.Company.Company<Guid> Company = await this._CompanyService.GetFirst(auditLog);

                // A null company or company type also throws a NullReferenceException and ends in
                // the same JSON text as a missing contract.
                if (Company.CompanyType.CompanyTypeLogisticOperator)
                {
                    View.LogisticOperator = true;
                }

                // Only these fields are copied into the view's domain model; the rest of the
                // loaded order is not passed to the view.
                View.Domain = new PurchaseOrderModel()
                {
                    PurchaseOrderID = Query.PurchaseOrderID,
                    PurchaseOrderName = Query.PurchaseOrderName,
                    PurchaseOrderCode = Query.PurchaseOrderCode,
                    Contract = Query.Contract,
                    PurchaseOrderStatus = Query.PurchaseOrderStatus,
                    CustomerAddress = Query.CustomerAddress,
                    Supplier = Query.Supplier,
                    PurchaseOrderStatusReason = Query.PurchaseOrderStatusReason,
                    IsAward= Query.IsAward,
                    PurchaseOrderReason= Query.PurchaseOrderReason,
                    PurchaseOrderReasonComment= Query.PurchaseOrderReasonComment,
                    PurchaseOrderDate= Query.PurchaseOrderDate
                };
                // Two permission sets are loaded for the same module, 30, with views 43 and 124.
                // MemberShipAux carries the second one.
                View.MemberShip = await this._serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), (Core.Data.Modulos)30, (Core.Data.Vistas)43);
                View.MemberShipAux = await this._serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), (Core.Data.Modulos)30, (Core.Data.Vistas)124);

                return PartialView(View);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // Faults carrying exception detail return status 505 with only the fault message.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ext)
            {
                // Any NullReferenceException in the try block lands here, whatever its cause,
                // because the test compares the runtime's English message text. Under another UI
                // culture the message differs and the fallback at 109 is taken instead.
                if (ext.Message == "Object reference not set to an instance of an object.")
                {
                    // Sent as an ordinary JSON string with a success status, so the client must
                    // check the body to tell it apart from the partial view.
                    return Json("No hay número de guía rastreable");
                }
                else
                {
                    return StatusCode(500, ext);
                }
            }
        }

        #endregion

        #region Action Detail
        /// <summary>
        /// Detail access and load structure 
        /// </summary>
        /// <param name="Id">Query Purchase Order Number through id</param>
        public async Task<IActionResult> _PurchaseOrdrnProductSent(Guid Id)
        {
            try
            {
                PurchaseOrderViewModel View = new PurchaseOrderViewModel();
                View.Identifier = Id;
                // The current user's directory identifier is passed to the view so that receipts
                // can be attributed to them.
                View.UserReceivedID = User.GetADIdentifier();
                // Unlike the detail action, this one does not read the contract's bidding, so an
                // order without a bidding still loads here.
                var Query = await this._service.Get(auditLog, Id);

                View.PurchaseOrderCanceled = false;

                // This screen offers cancellation only in Default status, which is narrower than
                // the detail screen.
                if (Query.PurchaseOrderStatus.PurchaseOrderStatusDefault)
                {
                    View.PurchaseOrderCanceled = true;
                }
                // A smaller set of fields than the detail screen: no supplier, address, reason or
                // award data reaches this view.
                View.Domain = new PurchaseOrderModel()
                {
                    PurchaseOrderID = Query.PurchaseOrderID,
                    PurchaseOrderName = Query.PurchaseOrderName,
                    PurchaseOrderCode = Query.PurchaseOrderCode,
                    Contract = Query.Contract,
                    PurchaseOrderStatus = Query.PurchaseOrderStatus,
                    PurchaseOrderDate= Query.PurchaseOrderDate
                };

                // The permissions here use views 122 and 126 under module 30.
                View.MemberShip = await this._serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), (Core.Data.Modulos)30, (Core.Data.Vistas)122);
                View.MemberShipAux = await this._serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), (Core.Data.Modulos)30, (Core.Data.Vistas)126);

                return PartialView(View);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ext)
            {
                // Same English-message test as the detail action, so only a NullReferenceException
                // under an English UI culture yields the JSON text.
                if (ext.Message == "Object reference not set to an instance of an object.")
                {
                    return Json("No hay número de guía rastreable");
                }
                else
                {
                    return StatusCode(500, ext);
                }
            }
        }

        #endregion
        #region Get Excel Items
        /// <summary>
        /// Session keys "ContractID" and "SupplierID" must hold GUID strings before this is called,
        /// since both the XML conversion and the service call parse them.
        /// </summary>
        public async Task<JsonResult> UpLoadFileProduct(IFormFile files)
        {
            if (files == null || files.Length == 0)
            {
                // When files is null the interpolation yields an empty file name, so the message
                // ends without one.
                return Json(new AlertResult<bool, String>(false, $"Seleccione un archivo válido por favor {files?.FileName}"));
            }

            // This check is case-sensitive and has no leading dot, so "Data.XLSX" is rejected and
            // any name ending in "xlsx" is accepted. UploadAsync trims spaces and lowercases
            // before its check.
            if (files.FileName.EndsWith("xlsx"))
            {
                // The audit entry is marked as a successful read before the file is parsed or the
                // service is called.
                auditLog.SetValues(auditLog, Core.Audit.Entity.PRODUCT_FORMAT, Core.Audit.Action.READ, Core.Audit.Fact.SUCCESS, User.GetADUserEmail());
                // Requires "ContractID" in session. If it is missing, Guid.Parse throws, and this
                // method has no try/catch to turn that into an alert.
                GridResult<PurchaseOrderProduct<Guid>> Query = await this._serviceproduct.CargueArchivoAsync(auditLog, this.GetXML(this.GetDataFromFile(files)), Guid.Parse(HttpContext.Session.GetString("ContractID")));
                
                // The parsed rows are stored in session before the empty check, so an upload with
                // an empty result still replaces the previous list.
                HttpContext.Session.SetString("ListPurchaseOrderProduct", JsonConvert.SerializeObject(Query.Data));

                // The null test runs after ToList(), so it can never be true. If Query.Data is
                // null, ToList throws first.
                if (Query.Data.ToList().Count == 0 || Query.Data.ToList() == null)
                {
                    return Json(new AlertResult<bool, String>(false, $"Error en la estructura de archivo {files.FileName}"));
                }
                else
                {
                    // Success returns the file name in an UpLoadFileAlertResult; the rows
                    // themselves go only to the session.
                    return Json(new UpLoadFileAlertResult<bool, String>(true, files.FileName));
                }
            }
            else
            {
                return Json(new AlertResult<bool, String>(false, $"Seleccione un archivo de tipo excel porfavor {files.FileName}"));
            }
        }
        /// <summary>
        /// Reads the uploaded list back from session, so it depends on UpLoadFileProduct having run
        /// earlier in the same session.
        /// </summary>
        [HttpPost]
        public IActionResult ReadPurchaseOrderProduct([DataSourceRequest]DataSourceRequest request)
        {
            // "ListPurchaseOrderProduct" must already hold a serialized list; nothing here
            // supplies a default when it is absent.
            var Products = JsonConvert.DeserializeObject<List<PurchaseOrderProduct<Guid>>>(HttpContext.Session.GetString("ListPurchaseOrderProduct"));
            List<PurchaseOrderProduct<Guid>> Excel = new List<PurchaseOrderProduct<Guid>>();
            // Rows queued under "POPExcel" are appended to the uploaded list, and the key is
            // emptied afterwards so they are merged only once.
            if (!string.IsNullOrEmpty(HttpContext.Session.GetString("POPExcel")))
            {
                Excel = JsonConvert.DeserializeObject<List<PurchaseOrderProduct<Guid>>>(HttpContext.Session.GetString("POPExcel"));
                if (Excel.Count != 0)
                {
                    foreach (var pop in Excel)
                    {
                        Products.Add(pop);
                    }
                }
            }
            foreach (var product in Products)
            {
                // TotalPrice is recomputed on every read from the supplier price and quantity, for
                // example a price of 2.5 and a quantity of 4 give 10.
                product.TotalPrice = product.ContractProduct.BiddingOfferSupplier.ProductSupplierProduct.Price * product.PurchaseOrderProductQuantity;
            }
            // The delete list is applied only when the key holds something other than an empty
            // JSON array.
            if (!string.IsNullOrEmpty(HttpContext.Session.GetString("purchaseorderproduct")) && HttpContext.Session.GetString("purchaseorderproduct") != "[]")
            {
                var PurchaseOrderProductDelete = JsonConvert.DeserializeObject<List<PurchaseOrderProduct<Guid>>>(HttpContext.Session.GetString("purchaseorderproduct"));
                foreach (var item in PurchaseOrderProductDelete)
                {
                    // Matches by exact SKU and removes only the first matching row; when no row
                    // matches, Find returns null and Remove leaves the list unchanged.
                    Products.Remove(Products.Find(pop => pop.Product.ProductSKU.Equals(item.Product.ProductSKU)));
                }
            }
            HttpContext.Session.SetString("POPExcel", string.Empty);
            // The merged and filtered list replaces the stored one, so removals and appended rows
            // persist into the next read.
            HttpContext.Session.SetString("ListPurchaseOrderProduct", JsonConvert.SerializeObject(Products));
            // ToDataSourceResult applies the grid's paging, sorting and filtering from the request
            // to the full list.
            return Json(Products.ToDataSourceResult(request));
        }

        /// <summary>
        /// Returns 505 with a message for every rejection or error, and 200 only once rows have
        /// been handed to UploadProducts.
        /// </summary>
        public async Task<IActionResult> UploadAsync(IFormFile files)
        {
            try
            {
                if (files == null || files.Length == 0)
                    return StatusCode(505, "Seleccione un archivo válido porfavor");

                // Always true at this point, because the null and zero-length case already
                // returned at 203.
                if (files != null)
                {
                    // Spaces are removed and the name lowercased first, so "Data .XLSX" is
                    // accepted here.
                    if (files.FileName.Replace(" ", "").ToLower().EndsWith(".xlsx"))
                    {
                        DataSet result;
                        // UseHeaderRow makes the first sheet row the column names, so Rows.Count
                        // counts only data rows. A sheet with just a header returns the "no rows"
                        // error.
                        using (var reader = ExcelReaderFactory.CreateReader(files.OpenReadStream()))
                        {
                            result = reader.AsDataSet(
                                new ExcelDataSetConfiguration()
                                {
                                    ConfigureDataTable = x => new ExcelDataTableConfiguration() { UseHeaderRow = true }
                                });
                        }

                        // Only the first worksheet is read, and any other sheets are ignored.
                        var Table = result.Tables[0];

                        // Counts data rows only, because the header row became column names.
                        if (Table.Rows.Count == 0)
                        {
                            return StatusCode(505, "Error: El archivo no contiene filas");
                        }

                        // getting the products from file
                        List<PurchaseOrderProduct<System.Guid>> product2GenerateOrders = this.ExtractProducts(Table);

                        // An empty list means every row was skipped by ExtractProducts, for blank
                        // key cells or repeated SKUs.
                        if (product2GenerateOrders.Count <= 0)
                        {
                            return StatusCode(505, "Error: El archivo no tiene alteraciones");
                        }

                        // The returned task, if any, is not awaited, so Ok() is sent before order
                        // creation finishes. Failures inside it do not reach the catch below.
                        UploadProducts(product2GenerateOrders);

                        return Ok();
                    }
                    else
                    {
                        return StatusCode(505, "Error: El archivo no contiene un formato correcto");
                    }
                }
                else
                {
                    return StatusCode(505, "Error: El archivo no puede estar vació");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including unreadable Excel content, is reported with status 505
                // and the exception message.
                return StatusCode(505, ex.Message);
            }
        }



        /// <summary>
        /// Return partial view to Excel Cargue modal windows
        /// </summary>
        /// <returns>Partial view to perform Excel Cargue</returns>
        public async Task<IActionResult> _LoadExcel(bool Excel)
        {
            // Chooses between the Excel-upload and plain modes of the same partial view.
            try
            {
                PurchaseOrderViewModel View = new PurchaseOrderViewModel();
                if (Excel)
                {
                    View.ExcelMode = true;
                    // Nothing on this path sets "Err", so an unset key reads as no error.
                    if (HttpContext.Session.GetString("Err") == "Error")
                    {
                        View.ExcelError = true;
                    }
                    else
                    {
                        View.ExcelError = false;
                    }
                }
                else
                {
                    // ExcelError is not set in plain mode and keeps the view model's default.
                    View.ExcelMode = false;
                }
                // The permission set for view 123 is loaded whether or not Excel mode is on.
                View.MemberShip = await this._serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), (Core.Data.Modulos)30, (Core.Data.Vistas)123);

                return PartialView(View);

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
        #endregion

        #region Helpers

        /// <summary>
        /// Builds one "PurchaseOrderProduct" element per product, with ContractID and SupplierID
        /// taken from session rather than from the product.
        /// </summary>
        public List<XElement> GetXML(List<PurchaseOrderProduct<Guid>>  List)
        {
            List<XElement> xElements = new List<XElement>();
            PurchaseOrderProduct<Guid>[] objetos = List.ToArray();
            int num = objetos.Count();
            List<XElement> PurchaseOrderProductList = new List<XElement>();
            for (int i = 0; i < num; i++)
            {

                PurchaseOrderProduct<Guid> thiselement = objetos.ElementAt(i);

                // XAttribute rejects null values, so a product without a name, comment, identifier
                // or contract name throws here instead of writing an empty attribute.
                List<XAttribute> attributes = new List<XAttribute>
                {
                    new XAttribute("ProductSKU", thiselement.Product.ProductSKU),
                    new XAttribute("ProductName", thiselement.Product.ProductName),
                    new XAttribute("PurchaseOrderProductQuantity", thiselement.PurchaseOrderProductQuantity),
                    new XAttribute("PurchaseOrderProductComment", thiselement.PurchaseOrderProductComment),
                    new XAttribute("ContractID", Guid.Parse(HttpContext.Session.GetString("ContractID").ToString())),
                    new XAttribute("SupplierID", Guid.Parse(HttpContext.Session.GetString("SupplierID").ToString())),
                    new XAttribute("Price", thiselement.ContractProduct.BiddingOfferSupplier.ProductSupplierProduct.Price),
                    new XAttribute("PurchaseOrderProductQuantityAvailable", thiselement.PurchaseOrderProductQuantityAvailable),
                    new XAttribute("Token", thiselement.Identifier),
                    new XAttribute("ContractName", thiselement.ContractProduct.Contract.ContractName)
                };
                
                XElement xXml = new XElement("PurchaseOrderProduct", attributes);

                PurchaseOrderProductList.Add(xXml);
            }
            XElement orderList = new XElement("PurchaseOrderProductList", PurchaseOrderProductList);
            xElements.Add(orderList);

            // Returns the per-product elements, which UpLoadFileProduct passes to
            // CargueArchivoAsync.
            return PurchaseOrderProductList;
        }

        #endregion

        /// <summary>
        /// Maps sheet columns by position: 0 SKU, 1 quantity, 2 comment, 3 supplier name, 4 order
        /// name, 5 reason, 6 reason comment and an optional 7 address. Indexes 0 to 6 are read for
        /// each kept row, so a sheet with fewer than seven columns fails.
        /// </summary>
        public List<PurchaseOrderProduct<Guid>> ExtractProducts(DataTable firstTable)
        {
            var Order = new List<PurchaseOrderProduct<Guid>>();
            var identityId = IdentityExtensions.GetADIdentifier(this.User);
            string Comment = string.Empty;
            string reason = string.Empty;
            bool reasonFrame = false;
            string Name = string.Empty;
            foreach (DataRow row in firstTable.Rows)
            {
                
                try
                {
                    // Blank cells read as DBNull, whose ToString is empty, so rows missing a SKU,
                    // quantity or order name are skipped without error.
                    if(string.IsNullOrEmpty(row[firstTable.Columns[0].ColumnName].ToString()) 
                        || string.IsNullOrEmpty(row[firstTable.Columns[1].ColumnName].ToString())
                        || string.IsNullOrEmpty(row[firstTable.Columns[4].ColumnName].ToString()) )
                    {
                        continue;
                    }

                    // Per-row values are reset so a blank comment or supplier cell does not
                    // inherit the previous row's text; Name needs no reset because column 4 is
                    // non-empty for every kept row.
                    Comment = string.Empty;
                    reason = string.Empty;
                    reasonFrame = false;
                    CustomerAddress<Guid> address = new CustomerAddress<Guid>();
                    // The first row for a SKU wins; later rows with the same SKU, compared
                    // case-sensitively, are skipped.
                    var selectfirstRow = Order.Find(p => p.Product.ProductSKU.Equals(row[firstTable.Columns[0].ColumnName].ToString()));
                    if (selectfirstRow != null)
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(row[firstTable.Columns[2].ColumnName].ToString()))
                    {
                        Comment = row[firstTable.Columns[2].ColumnName].ToString();
                    }
                    if (!string.IsNullOrEmpty(row[firstTable.Columns[3].ColumnName].ToString()))
                    {
                        // A filled supplier-name cell marks the product active through IsActive; a
                        // blank one leaves it inactive.
                        reasonFrame = true;
                        reason = row[firstTable.Columns[3].ColumnName].ToString();
                    }
                    if (!string.IsNullOrEmpty(row[firstTable.Columns[4].ColumnName].ToString()))
                    {
                        Name = row[firstTable.Columns[4].ColumnName].ToString();
                    }
                    // Column 7 is optional and read only when the sheet has more than seven
                    // columns.
                    if (firstTable.Columns.Count > 7 && !string.IsNullOrEmpty(row[firstTable.Columns[7].ColumnName].ToString()))
                    {
                        string aux = row[firstTable.Columns[7].ColumnName].ToString();
                        var init = aux.IndexOf('|');
                        if(init > -1)
                        {
                            // Takes the text from two characters after the first '|' up to one
                            // character before the first ','. For "A | 123 ,x" the start is 4 and
                            // the length 8 - 1 - 4 = 3, giving "123". Without a comma the length
                            // is negative and the row fails.
                            aux = aux.Substring(init + 2,aux.IndexOf(',') - 1 - (init + 2));
                        }
                        

                        address = new CustomerAddress<Guid>
                        {
                            AddressNumber = aux
                        };
                    }

                    string motive = string.Empty, motiveComment = string.Empty;
                    if (!string.IsNullOrEmpty(row[firstTable.Columns[5].ColumnName].ToString()))
                    {
                        motive = row[firstTable.Columns[5].ColumnName].ToString();
                    }
                    if (!string.IsNullOrEmpty(row[firstTable.Columns[6].ColumnName].ToString()))
                    {
                        motiveComment = row[firstTable.Columns[6].ColumnName].ToString();
                    }

                    // Each product gets a new GUID; the quantity goes through int.Parse, so a
                    // value such as "2.5" or an empty-looking text cell throws.
                    Order.Add(new PurchaseOrderProduct<Guid>
                    {
                        PurchaseOrderProductID = Guid.NewGuid(),
                        Product = new Product<Guid>
                        {
                            ProductSKU = row[firstTable.Columns[0].ColumnName].ToString()
                        },
                        PurchaseOrderProductQuantity = int.Parse(row[firstTable.Columns[1].ColumnName].ToString()),
                        PurchaseOrderProductComment = Comment,
                        PurchaseOrder = new Galsavel.Milefen.Core.Domain.PurchaseOrder.PurchaseOrder<Guid>
                        {
                            CustomerAddress = address,
                            Supplier = new Supplier<Guid>
                            {
                                SupplierName = reason
                            },
                            PurchaseOrderName = Name,
                            PurchaseOrderReason = new PurchaseOrderReason<Guid>
                            {
                                PurchaseOrderReasonName = motive
                            },
                            PurchaseOrderReasonComment = motiveComment
                        },
                        IsActive = reasonFrame,
                        Identifier = identityId
                    });
                    
                }
                catch (Exception ex)
                {
                    // Any row failure stops the whole extraction, and UploadAsync reports only
                    // this wrapper's message, not the inner cause.
                    throw new ApplicationException("Hubo un problema al leer el archivo.", ex);
                }
            }
            return Order;
        }
    }
}
