/*
 * Controller actions for the purchase-order pages, grids and form posts. Most page actions read
 * the user, country and currency ids from session strings, load the feature configuration for
 * SiteCompanyId and the request host, and pass flags to the view through ViewBag. The create and
 * update posts save through _service. When the order ends in the Complete status, they read it
 * back, store a JSON payload in session "DataForm" and a fresh token in session "TokenForm" and
 * TempData, and return a URL plus that token. Excel loading runs through session keys in a fixed
 * order: Index seeds them, LoadProducts stores validation errors under "Errores" for
 * ReadProductsError, and ReadProductsExcel moves "PurchaseOrderProduct" into "POPExcel".
 */
#region "Inclusions"
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Domain.User;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WebSite.Models;
using WebSite.Models.Extender;
using ExcelDataReader;
using Core = Galsavel.Milefen.Core;
#endregion

namespace WebSite.Controllers.PurchaseOrder
{
    // Second copy of the class (see README, "Left out of the build"): not compiled.
    public partial class PurchaseOrderSystemController : BaseController
    {
        /// <summary>
        /// Page for adding products to a new order under a contract and supplier, taken from the
        /// route path. NumberItemExcel goes to the view as 50 or 0 depending on the
        /// offline-construction flag. When a user id is in session, the contract is also loaded so
        /// the view can show its currency symbol.
        /// </summary>
        [HttpGet("[controller]/[action]/{ContractID}/{SupplierID}")]
        public async Task<IActionResult> AddPurchaseOrder(Guid ContractID, Guid SupplierID)
        {
            // A missing "WUser" key gives Guid.Empty. A present value that is not a Guid string
            // makes Guid.Parse throw FormatException, which nothing here catches. The country and
            // currency lines follow the same rule.
            var Identifier = HttpContext.Session.GetString("WUser") != null ? Guid.Parse(HttpContext.Session.GetString("WUser")) : Guid.Empty;
            var country = HttpContext.Session.GetString("countryID") != null ? Guid.Parse(HttpContext.Session.GetString("countryID")) : Guid.Empty;
            var currency = HttpContext.Session.GetString("currencyID") != null ? Guid.Parse(HttpContext.Session.GetString("currencyID")) : Guid.Empty;
            // The configuration lookup is keyed by company, country, currency and
            // Request.Host.Host, which is the host name without its port. When the session lacks
            // country or currency, Guid.Empty is passed for them.
            var Configurationtable = await _ConfigurationTableService.GetData(SiteCompanyId, country, currency, HttpContext.Request.Host.Host);
            // Only a value of exactly true gives 50. Any other value, false included, sets
            // NumberItemExcel to 0.
            if (Configurationtable.Data.FeatureConfiguration.FeatureConfigurationEnableOfflineConstruction == true)
            {
                ViewBag.NumberItemExcel = 50;
            }
            else
            {
                ViewBag.NumberItemExcel = 0;
            }
            if (Identifier != Guid.Empty)
            {
                // ViewBag is dynamic, so Contract.Data.CurrencySymbol on the next line is bound at
                // run time. If the service result has a null Data, that member access throws
                // instead of failing at compile time.
                ViewBag.Contract = await _ContractService.GetById(ContractID);
                ViewBag.Currency = ViewBag.Contract.Data.CurrencySymbol;
                var data = await _SupplierService.GetById(SupplierID);
            }
            return View();
        }

        
        /// <summary>
        /// Grid post for purchase-order products. The JSON body is read by hand into a
        /// DataSourceRequest. When the request fails validation, the action answers 422 with the
        /// list of errors.
        /// </summary>
        [HttpPost("[controller]/[action]/{Excel}")]
        public async Task<IActionResult> ProductsGrid(bool Excel)
        {
            Stream PostData = Request.Body;
            var res = new GridResult<PurchaseOrderStatus<Guid>>();
            Stream req = Request.Body;
            // Rewinding to position 0 lets the body be read again after model binding has consumed
            // it. This needs a seekable, buffered request stream. Without one, Seek throws
            // NotSupportedException.
            req.Seek(0, System.IO.SeekOrigin.Begin);
            string json = new StreamReader(req).ReadToEnd();
            // An empty body deserializes to null. That null request is what reaches
            // InpuValidations.Check.
            var request = JsonConvert.DeserializeObject<DataSourceRequest>(json);

            // A result whose Valid is false sets status 422 and returns result.Errors as JSON.
            var result = InpuValidations.Check(request);

            if (result.Valid == false)
            {
                Response.StatusCode = 422;
                return Json(result.Errors);
            }
            return null;
        }
        /// <summary>
        /// Grid page for purchase orders. The company id comes from StoreUtility._GetGuid, while
        /// country and currency come from the "CountryID" and "CurrencyID" cookies, not from the
        /// session keys the other actions use. Guid.Parse throws unless each cookie holds a Guid
        /// string.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> GridPurchaseOrder(Guid Id)
        {
            var companyID = await StoreUtility._GetGuid("companyID");
            var termsServices = await _ConfigurationTableService.GetData(companyID, Guid.Parse(_GetCookies("CountryID")), Guid.Parse(_GetCookies("CurrencyID")), HttpContext.Request.Host.Host);
            // The configured number of decimals goes to the view through ViewBag.NumDecimals.
            ViewBag.NumDecimals = termsServices.Data.FeatureConfiguration.FeatureConfigurationNumberOfDecimals;
            return View();
        }
        /// <summary>
        /// Cancel page for one order. With a user id in session, the stored order is loaded by Id
        /// and rendered. Otherwise the view gets a new, empty PurchaseOrder&lt;Guid&gt;, so it
        /// always receives a model instance.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> CancelPurchaseOrder(Guid Id)
        {
            var Identifier = HttpContext.Session.GetString("WUser") != null ? Guid.Parse(HttpContext.Session.GetString("WUser")) : Guid.Empty;
            var country = HttpContext.Session.GetString("countryID") != null ? Guid.Parse(HttpContext.Session.GetString("countryID")) : Guid.Empty;
            var currency = HttpContext.Session.GetString("currencyID") != null ? Guid.Parse(HttpContext.Session.GetString("currencyID")) : Guid.Empty;
            var Configurationtable = await _ConfigurationTableService.GetData(SiteCompanyId, country, currency, HttpContext.Request.Host.Host);
            // The whole FeatureConfiguration object goes to the view as ViewBag.terms, in both
            // branches.
            ViewBag.terms = Configurationtable.Data.FeatureConfiguration;
            if (Identifier != null && Identifier != Guid.Empty)
            {
                // Renders data.Data, the payload inside the service result. A null payload reaches
                // the view as a null model.
                var data = await _service.GetById(Id);
                return View(data.Data);
            }
            else
            {
                return View(new PurchaseOrder<Guid>());
            }
        }
        /// <summary>
        /// Same lookup as GridPurchaseOrder, without an id parameter. It has no HTTP-method
        /// attribute, so any verb routed to it runs it. Missing or non-Guid country and currency
        /// cookies make it throw.
        /// </summary>
        public async Task<IActionResult> PurchaseOrderGrid()
        {
            var companyID = await StoreUtility._GetGuid("companyID");
            var termsServices = await _ConfigurationTableService.GetData(companyID, Guid.Parse(_GetCookies("CountryID")), Guid.Parse(_GetCookies("CurrencyID")), HttpContext.Request.Host.Host);
            ViewBag.NumDecimals = termsServices.Data.FeatureConfiguration.FeatureConfigurationNumberOfDecimals;
            return View();
        }
        /// <summary>
        /// Edit page for an existing order. It loads the order, clears its stored product details,
        /// and shows the page only when the order is Pending or Approved and the permission check
        /// returns 0. Every other case redirects to /ErrorPage.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Index(Guid Id)
        {
            var Identifier = HttpContext.Session.GetString("WUser") != null ? Guid.Parse(HttpContext.Session.GetString("WUser")) : Guid.Empty;
            // Unlike the lines around it, the "Token" key has no fallback. If it is missing,
            // Guid.Parse receives null and throws ArgumentNullException.
            var tokenW = Guid.Parse(HttpContext.Session.GetString("Token"));
            var countryID = HttpContext.Session.GetString("countryID") != null ? Guid.Parse(HttpContext.Session.GetString("countryID")) : Guid.Empty;
            var currencyID = HttpContext.Session.GetString("currencyID") != null ? Guid.Parse(HttpContext.Session.GetString("currencyID")) : Guid.Empty;
            // The configuration is looked up with the session country and currency, or Guid.Empty
            // where those keys are missing.
            var Configurationtable = await _ConfigurationTableService.GetData(SiteCompanyId, countryID, currencyID, HttpContext.Request.Host.Host);
            ViewBag.terms = Configurationtable.Data.FeatureConfiguration;
            ViewBag.terms = Configurationtable.Data.FeatureConfiguration;
            // NumberItemExcel is 50 when offline construction is enabled and 0 in every other
            // case.
            if (Configurationtable.Data.FeatureConfiguration.FeatureConfigurationEnableOfflineConstruction == true)
            {
                ViewBag.NumberItemExcel = 50;
            }
            else
            {
                ViewBag.NumberItemExcel = 0;
            }
            if (Identifier != null)
            {
                var data = await _service.GetById(Id);
                // The order's product detail records are removed before the status and permission
                // checks. This removal therefore also runs for requests that are then redirected
                // to /ErrorPage.
                await _purchaseOrderProductDetailService.RemoveRange(Id);
                // The role terms fetched for the session token become the view model on the
                // success path.
                var terms = await _serviceMemberShip.GetOrganizationRoleTermsOfService(tokenW);
                // The order's status id is compared against the Pending and Approved ids in
                // Statuses. For example, a Complete or Cancelled order fails both tests and goes
                // to /ErrorPage.
                if (data.Data.PurchaseOrderStatusID == Guid.Parse(Statuses.PurchaseOrderPending) || data.Data.PurchaseOrderStatusID == Guid.Parse(Statuses.PurchaseOrderApproved))
                {
                    // ValidatePermissions is asked about this user and order. The page opens only
                    // when it returns 0; any other value redirects.
                    var validate = await _service.ValidatePermissions(Identifier, Id);
                    if (validate.Data == 0)
                    {
                        // Seeds the Excel session keys for this edit. "ListPurchaseOrderProduct"
                        // receives the order's current products as JSON. "PurchaseOrderProduct"
                        // and "POPExcel" are reset to empty strings, so ReadProductsExcel cannot
                        // pick up rows loaded earlier for another order.
                        HttpContext.Session.SetString("ListPurchaseOrderProduct", JsonConvert.SerializeObject(data.Data.PurchaseOrderProduct));
                        HttpContext.Session.SetString("PurchaseOrderProduct", string.Empty);
                        HttpContext.Session.SetString("POPExcel", string.Empty);
                        return View(terms.Data);
                    }
                    else
                    {
                        return Redirect("/ErrorPage");
                    }
                }
                else
                {
                    return Redirect("/ErrorPage");
                }
            }
            else
            {
                return View();
            }
        }
        /// <summary>
        /// List page for purchase orders. Unlike the actions around it, it parses "countryID",
        /// "currencyID" and "Token" without fallbacks. A session missing any of these keys makes
        /// Guid.Parse throw before the view renders.
        /// </summary>
        public async Task<IActionResult> PurchaseOrder()
        {
            var Identifier = HttpContext.Session.GetString("WUser") != null ? Guid.Parse(HttpContext.Session.GetString("WUser")) : Guid.Empty;
            var Configurationtable = await _ConfigurationTableService.GetData(SiteCompanyId, Guid.Parse(HttpContext.Session.GetString("countryID")), Guid.Parse(HttpContext.Session.GetString("currencyID")), HttpContext.Request.Host.Host);
            ViewBag.terms = Configurationtable.Data.FeatureConfiguration;
            if (Identifier != null)
            {
                // The role terms for the session token are the view model, so the view can adapt
                // to the user's role.
                var terms = await _serviceMemberShip.GetOrganizationRoleTermsOfService(Guid.Parse(HttpContext.Session.GetString("Token")));
                return View(terms.Data);
            }
            else
            {
                return View();
            }
        }
        /// <summary>
        /// Page for received purchase orders. Country and currency fall back to Guid.Empty when
        /// missing, but the "Token" parse below has no fallback.
        /// </summary>
        public async Task<IActionResult> PurchaseOrderReceived()
        {
            var Identifier = HttpContext.Session.GetString("WUser") != null ? Guid.Parse(HttpContext.Session.GetString("WUser")) : Guid.Empty;
            var countryId = HttpContext.Session.GetString("countryID") != null ? Guid.Parse(HttpContext.Session.GetString("countryID")) : Guid.Empty;
            var currencyId = HttpContext.Session.GetString("currencyID") != null ? Guid.Parse(HttpContext.Session.GetString("currencyID")) : Guid.Empty;
            var Configurationtable = await _ConfigurationTableService.GetData(SiteCompanyId, countryId, currencyId, HttpContext.Request.Host.Host);
            ViewBag.terms = Configurationtable.Data.FeatureConfiguration;
            if (Identifier != null)
            {
                // The role terms for the session token become the view model. A missing token
                // throws at Guid.Parse.
                var terms = await _serviceMemberShip.GetOrganizationRoleTermsOfService(Guid.Parse(HttpContext.Session.GetString("Token")));
                return View(terms.Data);
            }
            else
            {
                return View();
            }
        }
        /// <summary>
        /// Page that starts a new purchase order. The configuration terms go to ViewBag, and the
        /// role terms for the session token are the view model.
        /// </summary>
        public async Task<IActionResult> CreatePurchaseOrder()
        {
            var Identifier = HttpContext.Session.GetString("WUser") != null ? Guid.Parse(HttpContext.Session.GetString("WUser")) : Guid.Empty;
            var countryId = HttpContext.Session.GetString("countryID") != null ? Guid.Parse(HttpContext.Session.GetString("countryID")) : Guid.Empty;
            var currencyId = HttpContext.Session.GetString("currencyID") != null ? Guid.Parse(HttpContext.Session.GetString("currencyID")) : Guid.Empty;
            var Configurationtable = await _ConfigurationTableService.GetData(SiteCompanyId, countryId, currencyId, HttpContext.Request.Host.Host);
            ViewBag.terms = Configurationtable.Data.FeatureConfiguration;
            if (Identifier != null)
            {
                // The service task is started without await and its .Result is read on the next
                // line. That blocks the request thread until the task finishes. A faulted task
                // surfaces as an AggregateException rather than the original exception.
                var roleterms = _serviceMemberShip.GetOrganizationRoleTermsOfService(Guid.Parse(HttpContext.Session.GetString("Token")));
                return View(roleterms.Result.Data);
            }
            else
            {
                return View();
            }
        }
        /// <summary>
        /// Page for creating an order from a spreadsheet. It sets ViewBag.terms and NumberItemExcel
        /// (50 when offline construction is enabled, otherwise 0) and passes the session user's
        /// role terms as the model.
        /// </summary>
        public async Task<IActionResult> CreatePurchaseOrderfromXLS()
        {
            var Identifier = HttpContext.Session.GetString("WUser") != null ? Guid.Parse(HttpContext.Session.GetString("WUser")) : Guid.Empty;
            var countryId = HttpContext.Session.GetString("countryID") != null ? Guid.Parse(HttpContext.Session.GetString("countryID")) : Guid.Empty;
            var currencyId = HttpContext.Session.GetString("currencyID") != null ? Guid.Parse(HttpContext.Session.GetString("currencyID")) : Guid.Empty;
            var Configurationtable = await _ConfigurationTableService.GetData(SiteCompanyId, countryId, currencyId, HttpContext.Request.Host.Host);
            ViewBag.terms = Configurationtable.Data.FeatureConfiguration;
            ViewBag.terms = Configurationtable.Data.FeatureConfiguration;
            if (Configurationtable.Data.FeatureConfiguration.FeatureConfigurationEnableOfflineConstruction == true)
            {
                ViewBag.NumberItemExcel = 50;
            }
            else
            {
                ViewBag.NumberItemExcel = 0;
            }
            if (Identifier != null)
            {
                // A missing "Token" session key makes Guid.Parse throw here.
                var roleterms = await _serviceMemberShip.GetOrganizationRoleTermsOfService(Guid.Parse(HttpContext.Session.GetString("Token")));
                return View(roleterms.Data);
            }
            else
            {
                return View();
            }
        }
        /// <summary>
        /// Excel variant of the add-products page, with the same route shape as AddPurchaseOrder.
        /// It sets NumberItemExcel from the offline-construction flag and, for a session user,
        /// loads the contract and its currency symbol into ViewBag.
        /// </summary>
        [HttpGet("[controller]/[action]/{ContractID}/{SupplierID}")]
        public async Task<IActionResult> AddProductsExcel(Guid ContractID, Guid SupplierID)
        {
            var Identifier = HttpContext.Session.GetString("WUser") != null ? Guid.Parse(HttpContext.Session.GetString("WUser")) : Guid.Empty;
            var countryId = HttpContext.Session.GetString("countryID") != null ? Guid.Parse(HttpContext.Session.GetString("countryID")) : Guid.Empty;
            var currencyId = HttpContext.Session.GetString("currencyID") != null ? Guid.Parse(HttpContext.Session.GetString("currencyID")) : Guid.Empty;
            var Configurationtable = await _ConfigurationTableService.GetData(SiteCompanyId, countryId, currencyId, HttpContext.Request.Host.Host);
            if (Configurationtable.Data.FeatureConfiguration.FeatureConfigurationEnableOfflineConstruction == true)
            {
                ViewBag.NumberItemExcel = 50;
            }
            else
            {
                ViewBag.NumberItemExcel = 0;
            }
            // The contract lookup needs a session user id other than Guid.Empty. Without one, the
            // view renders with no ViewBag.Contract or ViewBag.Currency.
            if (Identifier != Guid.Empty)
            {
                ViewBag.Contract = await _ContractService.GetById(ContractID);
                ViewBag.Currency = ViewBag.Contract.Data.CurrencySymbol;
                var data = await _SupplierService.GetById(SupplierID);
            }
            return View();
        }
        /// <summary>
        /// Manual add-products page. It has the same inputs, flag handling and contract lookup as
        /// AddProductsExcel and renders its own view.
        /// </summary>
        [HttpGet("[controller]/[action]/{ContractID}/{SupplierID}")]
        public async Task<IActionResult> AddProducts(Guid ContractID, Guid SupplierID)
        {
            var Identifier = HttpContext.Session.GetString("WUser") != null ? Guid.Parse(HttpContext.Session.GetString("WUser")) : Guid.Empty;
            var country = HttpContext.Session.GetString("countryID") != null ? Guid.Parse(HttpContext.Session.GetString("countryID")) : Guid.Empty;
            var currency = HttpContext.Session.GetString("currencyID") != null ? Guid.Parse(HttpContext.Session.GetString("currencyID")) : Guid.Empty;
            var Configurationtable = await _ConfigurationTableService.GetData(SiteCompanyId, country, currency, HttpContext.Request.Host.Host);
            if (Configurationtable.Data.FeatureConfiguration.FeatureConfigurationEnableOfflineConstruction == true)
            {
                ViewBag.NumberItemExcel = 50;
            }
            else
            {
                ViewBag.NumberItemExcel = 0;
            }
            if (Identifier != Guid.Empty)
            {
                // The loaded contract is stored in ViewBag. Its Data.CurrencySymbol is bound at
                // run time on the next line.
                ViewBag.Contract = await _ContractService.GetById(ContractID);
                ViewBag.Currency = ViewBag.Contract.Data.CurrencySymbol;
                var data = await _SupplierService.GetById(SupplierID);
            }
            return View();
        }
        /// <summary>
        /// Grid read for the contracts that can take a purchase order. The request is validated
        /// first, and invalid input answers 422 with the errors. Contracts are read only for a user
        /// whose role name is exactly "System Administrator"; the comparison is case-sensitive.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ViewContractsForPurchaseOrder([DataSourceRequest]DataSourceRequest request)
        {
            Stream PostData = Request.Body;
            var res = new GridResult<ContractStatus>();
            Stream req = Request.Body;
            // Rewinds the request body to its start so it can be read as text after model binding.
            // This needs a seekable, buffered stream.
            req.Seek(0, System.IO.SeekOrigin.Begin);
            string json = new StreamReader(req).ReadToEnd();

            // Validation runs on the model-bound request parameter.
            var result = InpuValidations.Check(request);

            if (result.Valid == false)
            {
                Response.StatusCode = 422;
                return Json(result.Errors);
            }
            // The role comes from the membership service for the session token. A missing "Token"
            // key throws at Guid.Parse.
            var data = await _serviceMemberShip.GetOrganizationRoleTermsOfService(Guid.Parse(HttpContext.Session.GetString("Token")));
            if (data.Data.RoleName == "System Administrator")
            {
                // The contract read is scoped to SiteCompanyId. For any other role, res stays the
                // GridResult constructed above.
                res = await _ContractStatusService.ReadContractForPurchaseOrder(request, SiteCompanyId);
            }
            // The service's content is passed through ToDataSourceResult with the same grid
            // request before it is returned.
            return Json(res.Data.Data.Content.ToDataSourceResult(request));
        }
        /// <summary>
        /// Grid read of purchase orders by status for the session token. An empty status id means
        /// Pending. Exceptions during request validation are written to the audit log and the read
        /// still goes ahead.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadViewPurchaseOrder([DataSourceRequest]DataSourceRequest request, Guid PurchaseOrderStatusID)
        {
            Stream PostData = Request.Body;
            var res = new GridResult<PurchaseOrderStatus<Guid>>();
            var guidEmpty = Guid.Empty;
            // Example: a grid that sends no status binds Guid.Empty (all zeros), and the read
            // below then asks for Pending orders.
            if (PurchaseOrderStatusID.Equals(guidEmpty))
            {
                PurchaseOrderStatusID = new Guid(Statuses.PurchaseOrderPending);
            }
            try
            {
                Stream req = Request.Body;
                req.Seek(0, System.IO.SeekOrigin.Begin);
                string json = new StreamReader(req).ReadToEnd();
                // Invalid input answers 422 with the errors. Only exceptions thrown inside this
                // try block reach the audit logging below.
                var result = InpuValidations.Check(request);
                if (result.Valid == false)
                {
                    Response.StatusCode = 422;
                    return Json(result.Errors);
                }
            }
            catch (Exception ex)
            {
                // Fills the shared auditLog with operation GetByID, the PurchaseOrder module, the
                // exception message and the local time. It is then written through
                // StoreLog._CreateLog, and execution falls through to the read.
                auditLog.Operation = Operation.GetByID;
                auditLog.AppModule = AppModule.PurchaseOrder;
                auditLog.Description = ex.Message.ToString();
                auditLog.DescriptionMessage = ex.Message.ToString();
                auditLog.Time = DateTime.Now;
                StoreLog._CreateLog(auditLog);
            }
            
            // The token is parsed outside the try block. A missing "Token" key therefore throws
            // out of the action uncaught.
            var serr = Guid.Parse(HttpContext.Session.GetString("Token"));
            // Orders are fetched through PurchaeOrder with the grid request, the chosen status and
            // the session token.
            res = await _service.PurchaeOrder(request, PurchaseOrderStatusID, serr);
            return Json(res.Data.Data.Content.ToDataSourceResult(request));
        }
        /// <summary>
        /// Saves an edited order. When its status is Complete, the action reads the order back,
        /// builds a JSON form payload in session "DataForm" with a fresh token, and returns the URL
        /// and token to the client. Any exception is logged and returned as a KendoGridResult with
        /// HasErrors set.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> UpdatePurchaseOrder([FromBody]Models.Extender.PurchaseOrderViewModel model)
        {
            try
            {
                Stream PostData = Request.Body;
                var res = new GridResult<PurchaseOrderStatus<Guid>>();
                purchaseOrderviewmodel validations = new purchaseOrderviewmodel();
                var result = pov.Check(validations);
                
                // A failed check answers 422 with result.Errors, and nothing is saved.
                if (result.Valid == false)
                {
                    Response.StatusCode = 422;
                    return Json(result.Errors);
                }
                // The update is sent before the status test. The Complete branch below therefore
                // reads back the order as stored, not the posted model.
                var res1 = await _service.UpdatePurchaseOrder(model);
                var serv = new PurchaseOrder<Guid>();
                // Only a posted status equal to Statuses.PurchaseOrderComplete builds a form
                // payload. Any other status goes straight to the final return.
                if (model.PurchaseOrder.PurchaseOrderStatusID == Guid.Parse(Statuses.PurchaseOrderComplete))
                {
                    var PO = await _service.GetById(model.PurchaseOrder.PurchaseOrderID);
                    NumberToWord WordNumber = new NumberToWord();
                    // The total goes through ToString and Decimal.Parse under the current culture
                    // before NumberToWord.ConvertAmount turns it into words.
                    var priceword = Decimal.Parse(PO.Data.PurchaseOrderTotalValue.ToString());
                    var pricewords = WordNumber.ConvertAmount(priceword);
                    bool hastax = false;
                    // Here the Taxable flag follows the contract's ContractIsTaxable.
                    // CreatePurchaseOrder takes the same flag from the supplier.
                    if (PO.Data.Contract.ContractIsTaxable == true)
                    {
                        hastax = true;
                    }
                    else
                    {
                        hastax = false;
                    }
                    // A new Guid string is used as the form token. It is stored in session
                    // "TokenForm" and TempData "tokenForm" and is also placed in the payload and
                    // the response. "DataForm" is reset to an empty string before the payload is
                    // built.
                    string tokenform = Guid.NewGuid().ToString();
                    HttpContext.Session.SetString("TokenForm", tokenform);
                    TempData["tokenForm"] = tokenform;
                    HttpContext.Session.SetString("DataForm", "");
                        // The first payload object carries Price as the total in words. Either
                        // branch below replaces the whole object before anything is serialized.
                        object data = new
                            {
                                Counter = 0,
                                SiteCompanyId = SiteCompanyId,
                                Contract = PO.Data.Contract.ContractName.ToString(),
                                Date = PO.Data.PurchaseOrderUpdateDate,
                                Country = PO.Data.Contract.CountryName.ToString(),
                                CreatedBy = PO.Data.PurchaseOrderCreatedBy.UserName.ToString(),
                                Currency = PO.Data.Contract.CurrencyName.ToString(),
                                Price = pricewords.ToString(),
                                PurchaseOrder = PO.Data.PurchaseOrderID.ToString(),
                                Quantity = PO.Data.PurchaseOrderProduct.Select(c => c.PurchaseOrderProductQuantity).Sum(),
                                Supplier = PO.Data.Supplier.SupplierName.ToString(),
                                Taxable = hastax
                            };
                        string data123 = String.Empty;

                        // For a taxable contract the payload also carries TaxPercentage, the
                        // contract's tax percentage as a string. Otherwise it has the same fields
                        // without it.
                        if (PO.Data.Contract.ContractIsTaxable == true)
                        {
                            data = new
                            {
                                Counter = 0,
                                SiteCompanyId = SiteCompanyId,
                                Contract = PO.Data.Contract.ContractName.ToString(),
                                Date = PO.Data.PurchaseOrderUpdateDate,
                                Country = PO.Data.Contract.CountryName.ToString(),
                                CreatedBy = PO.Data.PurchaseOrderCreatedBy.UserName.ToString(),
                                Currency = PO.Data.Contract.CurrencyName.ToString(),
                                Price = PO.Data.PurchaseOrderTotalValue.ToString(),
                                PurchaseOrder = PO.Data.PurchaseOrderID.ToString(),
                                Quantity = PO.Data.PurchaseOrderProduct.Select(c => c.PurchaseOrderProductQuantity).Sum(),
                                Supplier = PO.Data.Supplier.SupplierName.ToString(),
                                TaxPercentage= PO.Data.Contract.ContractTaxPercentage.ToString(),
                                Taxable = hastax
                            };
                            // The envelope holds the order summary, the full Supplier object, an
                            // empty StorageLocation, Type 2, the delivery date and the form token.
                            // Serialized to JSON, it goes to session "DataForm".
                            data123 = JsonConvert.SerializeObject(new
                            {
                                Data = data,
                                Supplier = PO.Data.Supplier,
                                StorageLocation = "",
                                Type = 2,
                                Delivery = PO.Data.PurchaseOrderDateDelivery,
                                Token = tokenform
                            });
                            HttpContext.Session.SetString("DataForm", data123);
                            // The client receives the redirect URL, the new token and the form
                            // identifiers.
                            return Json(new
                            {
                                url = "/PurchaseOrderSystem/PurchaseOrder",
                                Token = tokenform,
                                FormClientId = "<form-client-id>",
                                FormId = "<form-id>"
                            });
                        }
                        else
                        {
                            // The non-taxable payload has the same fields as the taxable one
                            // except TaxPercentage. Price is the total rendered by ToString.
                            data = new
                            {
                                Counter = 0,
                                SiteCompanyId = SiteCompanyId,
                                Contract = PO.Data.Contract.ContractName.ToString(),
                                Date = PO.Data.PurchaseOrderUpdateDate,
                                Country = PO.Data.Contract.CountryName.ToString(),
                                CreatedBy = PO.Data.PurchaseOrderCreatedBy.UserName.ToString(),
                                Currency = PO.Data.Contract.CurrencyName.ToString(),
                                Price = PO.Data.PurchaseOrderTotalValue.ToString(),
                                Quantity = PO.Data.PurchaseOrderProduct.Select(c => c.PurchaseOrderProductQuantity).Sum(),
                                PurchaseOrder = PO.Data.PurchaseOrderID.ToString(),
                                Supplier = PO.Data.Supplier.SupplierName.ToString(),
                                Taxable = hastax
                            };
                            // The same envelope as the taxable branch, wrapping the non-taxable
                            // data object, is stored in "DataForm".
                            data123 = JsonConvert.SerializeObject(new
                            {
                                Data = data,
                                Supplier = PO.Data.Supplier,
                                StorageLocation = "",
                                Type = 2,
                                Delivery = PO.Data.PurchaseOrderDateDelivery,
                                Token = tokenform
                            });
                            HttpContext.Session.SetString("DataForm", data123);
                            return Json(new
                            {
                                url = "/PurchaseOrderSystem/PurchaseOrder",
                                Token = tokenform,
                                FormClientId = "<form-client-id>",
                                FormId = "<form-id>"
                            });
                        }
                }
                // For a status other than Complete, the token is whatever TempData["tokenForm"]
                // still holds from an earlier request, or null. Reading TempData through the
                // indexer marks that entry for deletion.
                return Json(new
                {
                    url = "/PurchaseOrderSystem/PurchaseOrder",
                    Token = TempData["tokenForm"],
                    FormClientId = "<form-client-id>",
                    FormId = "<form-id>"
                });
            }
            catch (Exception ex)
            {
                // Records the exception in the audit log. The client still gets status 200, with a
                // Result whose HasErrors is true and one Error message holding ex.Message.
                auditLog.Operation = Operation.GetByID;
                auditLog.AppModule = AppModule.PurchaseOrder;
                auditLog.Description = ex.Message.ToString();
                auditLog.DescriptionMessage = ex.Message.ToString();
                auditLog.Time = DateTime.Now;
                StoreLog._CreateLog(auditLog);
                return Json(data: new KendoGridResult<Core.Services.Result>
                {
                    Data = new Core.Services.Result
                    {
                        ValidationErrors = null,
                        HasErrors = true,
                        Result = null,
                        Messages = new[]
                        {
                            new Core.Services.Message
                            {
                                Type = Core.Services.MessageType.Error,
                                Content = ex.Message.ToString()
                            }
                        }
                    }
                });
            }

        }
        /// <summary>
        /// Saves a new or edited order, choosing the path by model.PurchaseOrder.Operation: GetByID
        /// means edit, Add means create. A save with no errors whose status is Complete builds the
        /// same "DataForm" payload and token as UpdatePurchaseOrder. A cancelled edit skips that
        /// step.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> CreatePurchaseOrder([FromBody]WebSite.Models.Extender.PurchaseOrderViewModel model)
        {
            try
            {
                Stream PostData = Request.Body;
                var res = new GridResult<PurchaseOrderStatus<Guid>>();

                // A posted status of Guid.Empty returns only the list URL. Nothing is validated or
                // saved.
                if (model.PurchaseOrder.PurchaseOrderStatusID == Guid.Empty)
                {
                    return Json(new
                    {
                        url = "/PurchaseOrderSystem/PurchaseOrder"
                    });
                }


                try
                {
                    // Edits are checked through pov and every other operation through POV. A
                    // failed check answers 422 with the errors.
                    if (model.PurchaseOrder.Operation == Operation.GetByID)
                    {
                        purchaseOrderviewmodel validations = new purchaseOrderviewmodel();
                        var result = pov.Check(validations);
                        
                        if (result.Valid == false)
                        {
                            Response.StatusCode = 422;
                            return Json(result.Errors);
                        }
                    }
                    else
                    {
                        PurchaseOrderviewmodel purchaceradd = new PurchaseOrderviewmodel();
                        var result = POV.Check(purchaceradd);
                        
                        if (result.Valid == false)
                        {
                            Response.StatusCode = 422;
                            return Json(result.Errors);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception thrown during validation is logged, and processing continues to
                    // the Guid check and the save.
                    auditLog.Operation = Operation.GetByID;
                    auditLog.AppModule = AppModule.PurchaseOrder;
                    auditLog.Description = ex.Message.ToString();
                    auditLog.DescriptionMessage = ex.Message.ToString();
                    auditLog.Time = DateTime.Now;
                    StoreLog._CreateLog(auditLog);
                }
                // ValidateEmptyGuids returns a non-null value when the order fails its check. That
                // value is sent to the client as AlertMessage together with the /ErrorPage URL,
                // and nothing is saved.
                var PurchaseOrderWithEmptyGuid = ValidateGuids.ValidateEmptyGuids(model.PurchaseOrder);
                if (PurchaseOrderWithEmptyGuid != null)
                {
                    return Json(new
                    {
                        url = "/ErrorPage",
                        AlertMessage = PurchaseOrderWithEmptyGuid
                    });
                }
                // After the save, res1.Data.HasErrors decides whether either payload path runs. A
                // null res1.Data throws here and lands in the outer catch.
                var res1 = await _service.CreatePurchaseOrder(model);
                var serv = new PurchaseOrder<Guid>();
                // Edit path: it runs only when the save reports no errors.
                if (model.PurchaseOrder.Operation == Core.Audit.Operation.GetByID && res1.Data.HasErrors == false)
                {
                    // CurrentStatus is converted with Convert.ToInt32 and compared with
                    // PurchaseOrderStatusEnum.Cancelled. A cancelled order skips the payload and
                    // reaches the final return with the TempData token.
                    if (Convert.ToInt32(model.PurchaseOrder.CurrentStatus) != (int)PurchaseOrderStatusEnum.Cancelled)
                    {

                        if (model.PurchaseOrder.PurchaseOrderStatusID == Guid.Parse(Statuses.PurchaseOrderComplete))
                        {
                            // The order is reloaded by the posted id so the payload reflects the
                            // stored contract, supplier, creator and product rows.
                            var PO = await _service.GetById(model.PurchaseOrder.PurchaseOrderID);
                            NumberToWord WordNumber = new NumberToWord();
                            var priceword = decimal.Parse(PO.Data.PurchaseOrderTotalValue.ToString());
                            var pricewords = WordNumber.ConvertAmount(priceword);
                            bool hastax = false;
                            // In this action the Taxable flag comes from the supplier's
                            // SupplierIsTaxable. Whether TaxPercentage is added still depends on
                            // the contract, so the two can differ. For example, a taxable contract
                            // with a non-taxable supplier gives TaxPercentage with Taxable false.
                            if (PO.Data.Supplier.SupplierIsTaxable == true)
                            {
                                hastax = true;
                            }
                            else
                            {
                                hastax = false;
                            }
                            // A fresh token is stored in session and TempData, and "DataForm" is
                            // cleared before the payload is rebuilt.
                            string tokenform = Guid.NewGuid().ToString();
                            HttpContext.Session.SetString("TokenForm", tokenform);
                            TempData["tokenForm"] = tokenform;
                            HttpContext.Session.SetString("DataForm", "");
                            object data = new
                                {
                                    Counter = 0,
                                    SiteCompanyId = SiteCompanyId,
                                    Contract = PO.Data.Contract.ContractName.ToString(),
                                    Date = PO.Data.PurchaseOrderUpdateDate,
                                    Country = PO.Data.Contract.CountryName.ToString(),
                                    CreatedBy = PO.Data.PurchaseOrderCreatedBy.UserName.ToString(),
                                    Currency = PO.Data.Contract.CurrencyName.ToString(),
                                    Price = pricewords.ToString(),
                                    PurchaseOrder = PO.Data.PurchaseOrderID.ToString(),
                                    Quantity = PO.Data.PurchaseOrderProduct.Select(c => c.PurchaseOrderProductQuantity).Sum(),
                                    Supplier = PO.Data.Supplier.SupplierName.ToString(),
                                    Taxable = hastax
                                };
                            string data123 = String.Empty;

                            // Only a taxable contract adds TaxPercentage to the data object.
                            if (PO.Data.Contract.ContractIsTaxable == true)
                            {
                                data = new
                                {
                                    Counter = 0,
                                    SiteCompanyId = SiteCompanyId,
                                    Contract = PO.Data.Contract.ContractName.ToString(),
                                    Date = PO.Data.PurchaseOrderUpdateDate,
                                    Country = PO.Data.Contract.CountryName.ToString(),
                                    CreatedBy = PO.Data.PurchaseOrderCreatedBy.UserName.ToString(),
                                    Currency = PO.Data.Contract.CurrencyName.ToString(),
                                    Price = PO.Data.PurchaseOrderTotalValue.ToString(),
                                    PurchaseOrder = PO.Data.PurchaseOrderID.ToString(),
                                    Quantity = PO.Data.PurchaseOrderProduct.Select(c => c.PurchaseOrderProductQuantity).Sum(),
                                    Supplier = PO.Data.Supplier.SupplierName.ToString(),
                                    TaxPercentage= PO.Data.Contract.ContractTaxPercentage.ToString(),
                                    Taxable = hastax
                                };
                                // Same envelope shape as UpdatePurchaseOrder: data, Supplier, an
                                // empty StorageLocation, Type 2, the delivery date and the token.
                                data123 = JsonConvert.SerializeObject(new
                                {
                                    Data = data,
                                    Supplier = PO.Data.Supplier,
                                    StorageLocation = "",
                                    Type = 2,
                                    Delivery = PO.Data.PurchaseOrderDateDelivery,
                                    Token = tokenform
                                });
                                HttpContext.Session.SetString("DataForm", data123);
                                // The response includes the new token so the client can match it
                                // against session "TokenForm".
                                return Json(new
                                {
                                    url = "/PurchaseOrderSystem/PurchaseOrder",
                                    Token = tokenform,
                                    FormClientId = "<form-client-id>",
                                    FormId = "<form-id>"
                                });
                            }
                            else
                            {
                                // Non-taxable contract: the same fields without TaxPercentage.
                                data = new
                                {
                                    Counter = 0,
                                    SiteCompanyId = SiteCompanyId,
                                    Contract = PO.Data.Contract.ContractName.ToString(),
                                    Date = PO.Data.PurchaseOrderUpdateDate,
                                    Country = PO.Data.Contract.CountryName.ToString(),
                                    CreatedBy = PO.Data.PurchaseOrderCreatedBy.UserName.ToString(),
                                    Currency = PO.Data.Contract.CurrencyName.ToString(),
                                    Price = PO.Data.PurchaseOrderTotalValue.ToString(),
                                    Quantity = PO.Data.PurchaseOrderProduct.Select(c => c.PurchaseOrderProductQuantity).Sum(),
                                    PurchaseOrder = PO.Data.PurchaseOrderID.ToString(),
                                    Supplier = PO.Data.Supplier.SupplierName.ToString(),
                                    Taxable = hastax
                                };
                                data123 = JsonConvert.SerializeObject(new
                                {
                                    Data = data,
                                    Supplier = PO.Data.Supplier,
                                    StorageLocation = "",
                                    Type = 2,
                                    Delivery = PO.Data.PurchaseOrderDateDelivery,
                                    Token = tokenform
                                });
                                // The serialized non-taxable envelope replaces the empty
                                // "DataForm" value set above.
                                HttpContext.Session.SetString("DataForm", data123);
                                return Json(new
                                {
                                    url = "/PurchaseOrderSystem/PurchaseOrder",
                                    Token = tokenform,
                                    FormClientId = "<form-client-id>",
                                    FormId = "<form-id>"
                                });
                            }
                        }
                    }
                }
                else if (model.PurchaseOrder.Operation == Operation.Add && res1.Data.HasErrors == false)
                {
                    if (model.PurchaseOrder.PurchaseOrderStatusID == Guid.Parse(Statuses.PurchaseOrderComplete))
                    {
                        // The new order is read back by res1.Data.Result, the id returned from the
                        // create, because the posted model has no stored id yet.
                        var PO = await _service.GetById(res1.Data.Result);
                        NumberToWord WordNumber = new NumberToWord();
                        var priceword = decimal.Parse(PO.Data.PurchaseOrderTotalValue.ToString());
                        var pricewords = WordNumber.ConvertAmount(priceword);
                        bool hastax = false;
                        // As in the edit path, Taxable follows the supplier while TaxPercentage
                        // below follows the contract.
                        if (PO.Data.Supplier.SupplierIsTaxable == true)
                        {
                            hastax = true;
                        }
                        else
                        {
                            hastax = false;
                        }
                        // A new token is generated for the created order, stored in session
                        // "TokenForm" and TempData, and "DataForm" is reset.
                        string tokenform = Guid.NewGuid().ToString();
                        HttpContext.Session.SetString("TokenForm", tokenform);
                        TempData["tokenForm"] = tokenform;
                        HttpContext.Session.SetString("DataForm", "");
                        // In the add path the first payload object already carries the numeric
                        // total as Price. Both branches below still replace it.
                        object data = new
                            {
                                Counter = 0,
                                SiteCompanyId = SiteCompanyId,
                                Contract = PO.Data.Contract.ContractName.ToString(),
                                Date = PO.Data.PurchaseOrderUpdateDate,
                                Country = PO.Data.Contract.CountryName.ToString(),
                                CreatedBy = PO.Data.PurchaseOrderCreatedBy.UserName.ToString(),
                                Currency = PO.Data.Contract.CurrencyName.ToString(),
                                Price = PO.Data.PurchaseOrderTotalValue.ToString(),
                                PurchaseOrder = PO.Data.PurchaseOrderID.ToString(),
                                Quantity = PO.Data.PurchaseOrderProduct.Select(c => c.PurchaseOrderProductQuantity).Sum(),
                                Supplier = PO.Data.Supplier.SupplierName.ToString(),
                                Taxable = hastax
                            };
                        string data123 = string.Empty;
                        // A taxable contract gets the TaxPercentage field; every other contract
                        // gets the shorter object.
                        if (PO.Data.Contract.ContractIsTaxable == true)
                        {
                            data = new
                            {
                                Counter = 0,
                                SiteCompanyId = SiteCompanyId,
                                Contract = PO.Data.Contract.ContractName.ToString(),
                                Date = PO.Data.PurchaseOrderUpdateDate,
                                Country = PO.Data.Contract.CountryName.ToString(),
                                CreatedBy = PO.Data.PurchaseOrderCreatedBy.UserName.ToString(),
                                Currency = PO.Data.Contract.CurrencyName.ToString(),
                                Price = PO.Data.PurchaseOrderTotalValue.ToString(),
                                PurchaseOrder = PO.Data.PurchaseOrderID.ToString(),
                                Quantity = PO.Data.PurchaseOrderProduct.Select(c => c.PurchaseOrderProductQuantity).Sum(),
                                Supplier = PO.Data.Supplier.SupplierName.ToString(),
                                TaxPercentage= PO.Data.Contract.ContractTaxPercentage.ToString(),
                                Taxable = hastax
                            };
                            // The envelope with Type 2 and the token is serialized for session
                            // "DataForm".
                            data123 = JsonConvert.SerializeObject(new
                            {
                                Data = data,
                                Supplier = PO.Data.Supplier,
                                StorageLocation = "",
                                Type = 2,
                                Delivery = PO.Data.PurchaseOrderDateDelivery,
                                Token = tokenform
                            });


                            HttpContext.Session.SetString("DataForm", data123);



                            // Returns the redirect URL, the token and the form identifiers for the
                            // created order.
                            return Json(new
                            {
                                url = "/PurchaseOrderSystem/PurchaseOrder",
                                Token = tokenform,
                                FormClientId = "<form-client-id>",
                                FormId = "<form-id>"
                            });
                        }
                        else
                        {
                            // Non-taxable contract in the add path: the same fields without
                            // TaxPercentage.
                            data = new
                            {
                                Counter = 0,
                                SiteCompanyId = SiteCompanyId,
                                Contract = PO.Data.Contract.ContractName.ToString(),
                                Date = PO.Data.PurchaseOrderUpdateDate,
                                Country = PO.Data.Contract.CountryName.ToString(),
                                CreatedBy = PO.Data.PurchaseOrderCreatedBy.UserName.ToString(),
                                Currency = PO.Data.Contract.CurrencyName.ToString(),
                                Price = PO.Data.PurchaseOrderTotalValue.ToString(),
                                PurchaseOrder = PO.Data.PurchaseOrderID.ToString(),
                                Quantity = PO.Data.PurchaseOrderProduct.Select(c => c.PurchaseOrderProductQuantity).Sum(),
                                Supplier = PO.Data.Supplier.SupplierName.ToString(),
                                Taxable = hastax
                            };
                            // The same envelope as the taxable branch, wrapping the non-taxable
                            // data object, is serialized for "DataForm".
                            data123 = JsonConvert.SerializeObject(new
                            {
                                Data = data,
                                Supplier = PO.Data.Supplier,
                                StorageLocation = "",
                                Type = 2,
                                Delivery = PO.Data.PurchaseOrderDateDelivery,
                                Token = tokenform
                            });


                            HttpContext.Session.SetString("DataForm", data123);



                            // Response for a created, non-taxable order: the URL, the fresh token
                            // and the form ids.
                            return Json(new
                            {
                                url = "/PurchaseOrderSystem/PurchaseOrder",
                                Token = tokenform,
                                FormClientId = "<form-client-id>",
                                FormId = "<form-id>"
                            });
                        }
                    }
                }

                // Reached when no payload was built: a save with errors, a cancelled edit, a
                // non-Complete status or another operation. The token is whatever TempData still
                // holds, or null.
                return Json(new
                {
                    url = "/PurchaseOrderSystem/PurchaseOrder",
                    Token = TempData["tokenForm"],
                    FormClientId = "<form-client-id>",
                    FormId = "<form-id>"
                });
            }
            catch (Exception ex)
            {
                // Logs the exception through the shared auditLog. The client gets status 200 with
                // HasErrors true and ex.Message as the only Error message.
                auditLog.Operation = Operation.GetByID;
                auditLog.AppModule = AppModule.PurchaseOrder;
                auditLog.Description = ex.Message.ToString();
                auditLog.DescriptionMessage = ex.Message.ToString();
                auditLog.Time = DateTime.Now;
                StoreLog._CreateLog(auditLog);
                return Json(data: new KendoGridResult<Core.Services.Result>
                {
                    Data = new Core.Services.Result
                    {
                        ValidationErrors = null,
                        HasErrors = true,
                        Result = null,
                        Messages = new[]
                        {
                            new Core.Services.Message
                            {
                                Type = Core.Services.MessageType.Error,
                                Content = ex.Message.ToString()
                            }
                        }
                    }
                });
            }

        }
        /// <summary>
        /// Product grid for a contract. An empty SupplierID lists the contract's products. Any
        /// other value narrows the list to products of that supplier within the contract.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadProductIndv([DataSourceRequest]DataSourceRequest request, Guid ContractID, Guid SupplierID)
        {
            Stream PostData = Request.Body;
            var res = new GridResult<ContractProduct<Guid>>();
            if (SupplierID == Guid.Empty)
            {
                res = await _servicecontractproduct.GetByContractID(request, ContractID);
            }
            else
            {
                res = await _servicecontractproduct.GetBySupplierID(request, SupplierID, ContractID);
            }
            // The service content is shaped by the same grid request before it is returned.
            return Json(res.Data.Data.Content.ToDataSourceResult(request));
        }
        /// <summary>
        /// Grid read of the products stored for one purchase order, fetched from _serviceproduct by
        /// PurchaseOrderID.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadProductsReceivedIndex([DataSourceRequest]DataSourceRequest request, Guid PurchaseOrderID)
        {
            var res = new GridResult<PurchaseOrderProduct<Guid>>();
            res = await _serviceproduct.GetByPurchaseOrderID(request, PurchaseOrderID);
            return Json(res.Data.Data.Content.ToDataSourceResult(request));
        }
        /// <summary>
        /// Shows the rows that failed the last spreadsheet validation. It reads what LoadProducts
        /// stored under "Errores", so LoadProducts must have stored errors first in the same
        /// session.
        /// </summary>
        [HttpPost]
        public IActionResult ReadProductsError([DataSourceRequest]DataSourceRequest request)
        {
            GridResult<PurchaseOrderProduct<Guid>> Products = new GridResult<PurchaseOrderProduct<Guid>>();
            Products = JsonConvert.DeserializeObject<GridResult<PurchaseOrderProduct<Guid>>>(HttpContext.Session.GetString("Errores"));
            return Json(Products.Data.ToDataSourceResult(request));
        }
        /// <summary>
        /// One-shot handoff of loaded spreadsheet rows. The JSON in "PurchaseOrderProduct" is read,
        /// that key is cleared, and the rows are copied to "POPExcel" before being returned to the
        /// grid. A second call finds the key empty.
        /// </summary>
        [HttpPost]
        public IActionResult ReadProductsExcel([DataSourceRequest]DataSourceRequest request)
        {
            List<PurchaseOrderProduct<Guid>> Products = new List<PurchaseOrderProduct<Guid>>();

            Products = JsonConvert.DeserializeObject<List<PurchaseOrderProduct<Guid>>>(HttpContext.Session.GetString("PurchaseOrderProduct"));
            HttpContext.Session.SetString("PurchaseOrderProduct", string.Empty);
            HttpContext.Session.SetString("POPExcel", JsonConvert.SerializeObject(Products));

            return Json(Products.ToDataSourceResult(request));
        }
        /// <summary>
        /// Handles a spreadsheet upload. The file is read into PurchaseOrderProduct rows and
        /// validated for SiteCompanyId. When validation returns a null list, the response is an
        /// empty string. An empty list gives 100. A non-empty list is stored in session "Errores"
        /// for ReadProductsError, and the response is an empty string.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> LoadProducts(IFormFile files)
        {
            var detail = new List<PurchaseOrderProduct<Guid>>();
            // Parsing and validation run before the try block. Exceptions from GetDataFromFile or
            // ValidatePurchaseOrderProduct therefore leave the action uncaught instead of reaching
            // the catch below.
            detail = GetDataFromFile(files);
            var result = await _serviceproduct.ValidatePurchaseOrderProduct(detail, SiteCompanyId);
            try
            {
                if (result.Data == null)
                {
                    return Json(new
                    {
                        response = ""
                    });
                }

                // Count() is 0 when validation returns no rows. In that case the response value is
                // 100 and nothing is written to session.
                if (result.Data.Count() == 0)
                {
                    return Json(new
                    {
                        response = 100
                    });
                }
                else
                {
                    var ErrorsDetail = new GridResult<PurchaseOrderProduct<Guid>>();
                    ErrorsDetail.Data = result.Data;
                    // The error rows are wrapped in a GridResult, matching the shape
                    // ReadProductsError deserializes.
                    HttpContext.Session.SetString("Errores", JsonConvert.SerializeObject(ErrorsDetail));
                    return Json(new
                    {
                        response = ""
                    });
                }


            }
            catch (Exception x)
            {
                // Exceptions inside the try block return status 200 with HasErrors true and the
                // exception message as one Error entry.
                return Json(data: new KendoGridResult<Core.Services.Result>
                {
                    Data = new Core.Services.Result
                    {
                        ValidationErrors = null,
                        HasErrors = true,
                        Result = null,
                        Messages = new[]
                        {
                            new Core.Services.Message
                            {
                                Type = Core.Services.MessageType.Error,
                                Content = x.Message.ToString()
                            }
                        }
                    }
                });
            }
        }
    }
}
