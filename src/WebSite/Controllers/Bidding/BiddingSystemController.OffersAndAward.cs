/*
 * Serves a bidding screen's grids and award steps by forwarding requests to _biddingService and
 * returning its results as JSON for Kendo grids. Product grids are answered from JSON kept in the
 * session under "Productss", with "ErrorsExcell" and "Query" as extra inputs. Each grid read
 * clears "Productss" afterwards, so the stored list can be used once and a second read returns an
 * empty grid. Customer, supplier and category actions map view models to domain types and create,
 * read or delete them one call at a time. UpdAward, AwardAutomaticProcess and PodiumCriteriaFinish
 * save offers or criteria, count product groups by the supplier statuses on their offers, and move
 * the bidding through fixed status IDs with BiddingUpdateStateAsync.
 */
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Mvc;
using System;
using System.IO;
using System.Linq;
using Galsavel.Milefen.Core.Domain;
using Galsavel.Milefen.UI.Services.Common;
using WebSite.Models.Extender;
using AutoMapper;
using System.Collections.Generic;
using Kendo.Mvc.Extensions;
using OfficeOpenXml;
using System.Data;
using Galsavel.Milefen.Core.Infrastructure;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Http;
using System.Dynamic;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Catalog;
using Galsavel.Milefen.Core.Domain.Provider;
using Galsavel.Milefen.Core.Audit;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        //..................  Function to Insert.......................//

        #region Audit-log

        public IActionResult InsertOverWrite()
        {
            // Records an update with an override fact in the audit log, credited to the signed-in
            // user's directory email. The log object is passed both as the target and as its first
            // argument.
            auditLog.SetValues(auditLog, Entity.AC_BSAData, Galsavel.Milefen.Core.Audit.Action.Update, Fact.Override, Galsavel.Milefen.UI.WebAdmin.Infraestructure.IdentityExtensions.GetADUserEmail(this.User));
            return Ok();
        }

        public IActionResult Insert()
        {
            // Same as InsertOverWrite but records a create with a successful fact. Both actions
            // return an empty 200 response whatever the audit call did.
            auditLog.SetValues(auditLog, Entity.AC_BSAData, Galsavel.Milefen.Core.Audit.Action.Create, Fact.Successful, Galsavel.Milefen.UI.WebAdmin.Infraestructure.IdentityExtensions.GetADUserEmail(this.User));
            return Ok();
        }
        #endregion
        #region

        /// <summary>
        /// Calls the service with an empty first ID and the bidding ID, but the response comes from
        /// the "Productss" session entry, not from PresentModel. Kendo then applies the grid
        /// request's paging, sorting and filtering to that list in memory.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadBidding([DataSourceRequest]DataSourceRequest request, Guid BiddingID)
        {

            var PresentModel = await this._biddingService.ReadBidding(Guid.Empty, BiddingID, request);
            var Grid = new GridResult<BiddingProduct<Guid>>();
            // If "Productss" was never set, GetString returns null and DeserializeObject throws.
            // Once cleared, the key holds the JSON of an empty string, which reads back as null
            // for this type and leads to the empty-list branch.
            Grid = JsonConvert.DeserializeObject<GridResult<BiddingProduct<Guid>>>(HttpContext.Session.GetString("Productss"));
            // Clearing right after the read makes the stored list single-use: a second grid read
            // with no fresh fill returns no rows.
            HttpContext.Session.SetString("Productss", JsonConvert.SerializeObject(string.Empty));
            if (Grid != null)
            {
                // Null comments become empty strings, and DateTime.MinValue delivery dates become
                // null, so the grid shows blank cells instead of the default date value.
                foreach (var item in Grid.Data)
                {
                    if (item.BiddingProductComment == null)
                    {
                        item.BiddingProductComment = "";
                    }
                    if (item.BiddingProductDeliveryDate == DateTime.MinValue)
                    {
                        item.BiddingProductDeliveryDate = null;
                    }
                }
            }
            else
            {
                Grid = new GridResult<BiddingProduct<Guid>>();
                Grid.Data = new List<BiddingProduct<Guid>>();
            }
            return Json(Grid.Data.ToDataSourceResult(request));

        }

        /// <summary>
        /// Works like ReadBidding but also appends the rows kept under "ErrorsExcell", so products
        /// and error rows share one grid. Both keys are cleared whatever they held.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadBiddingNOT([DataSourceRequest]DataSourceRequest request, Guid BiddingID)
        {
            var PresentModel = await this._biddingService.ReadBidding(Guid.Empty, BiddingID, request);
            var Grid = new GridResult<BiddingProduct<Guid>>();
            Grid = JsonConvert.DeserializeObject<GridResult<BiddingProduct<Guid>>>(HttpContext.Session.GetString("Productss"));

            HttpContext.Session.SetString("Productss", JsonConvert.SerializeObject(string.Empty));

            var resul = HttpContext.Session.GetString("ErrorsExcell");
            // Once cleared, "ErrorsExcell" holds a JSON empty string rather than null, so this
            // test passes and the null check on AddProd skips the append. Error rows are merged
            // only when a product list exists; otherwise they are dropped, because the key is
            // cleared below either way.
            if (resul != null)
            {
                if (Grid != null)
                {
                    var AddProd = new GridResult<BiddingProduct<Guid>>();
                    AddProd = JsonConvert.DeserializeObject<GridResult<BiddingProduct<Guid>>>(resul);
                    if (AddProd != null)
                    {
                        foreach (var item in AddProd.Data)
                        {
                            // Append returns a new sequence, so Data is reassigned on each pass,
                            // and the error rows end up after the product rows in their stored
                            // order.
                            Grid.Data = Grid.Data.Append(item);
                        }
                    }
                }


            }



            HttpContext.Session.SetString("ErrorsExcell", JsonConvert.SerializeObject(string.Empty));

            if (Grid != null)
            {
                foreach (var item in Grid.Data)
                {
                    if (item.BiddingProductComment == null)
                    {
                        item.BiddingProductComment = "";
                    }
                    if(item.BiddingProductDeliveryDate == DateTime.MinValue)
                    {
                        item.BiddingProductDeliveryDate = null;
                    }
                }
            }
            else
            {
                Grid = new GridResult<BiddingProduct<Guid>>();
                Grid.Data = new List<BiddingProduct<Guid>>();
            }
            return Json(Grid.Data.ToDataSourceResult(request));

        }

        /// <summary>
        /// Filter values come from a DataSet stored as JSON under "Query". Only the first table and
        /// its first seven columns are used, by position, so column order decides which value
        /// reaches which service parameter.
        /// </summary>
        public async Task<IActionResult> ReadBiddingExcel([DataSourceRequest]DataSourceRequest request)
        {
            // If "Query" is missing, GetString returns null and the deserialization throws before
            // the service is called.
            var s = HttpContext.Session.GetString("Query");
            DataSet DataSetTest = JsonConvert.DeserializeObject<DataSet>(s);

                var search = DataSetTest.Tables[0];
            
            var Coverage = "";
            var Customer = "";
            var Category = "";
            var Group = "";
            var Classs = "";
            var Family = "";
            var Product = "";

            // Each row overwrites all seven strings, so only the last row's values reach the
            // service; with no rows they stay empty. Each value is the cell text joined directly
            // to the column's string form.
            foreach (DataRow item in search.Rows)
            {
                Coverage = item[search.Columns[0]].ToString() + "" + search.Columns[0];
                Customer = item[search.Columns[1]].ToString() + "" + search.Columns[1];
                Category = item[search.Columns[2]].ToString() + "" + search.Columns[2];
                Group = item[search.Columns[3]].ToString() + "" + search.Columns[3];
                Classs = item[search.Columns[4]].ToString() + "" + search.Columns[4];
                Family = item[search.Columns[5]].ToString() + "" + search.Columns[5];
                Product = item[search.Columns[6]].ToString() + "" + search.Columns[6];
            }

            var Grid = new GridResult<BiddingProduct<Guid>>();
            var PresentModel = await this._biddingService.ReadBiddingExcel(request, Coverage, Customer, Category, Group, Classs, Family, Product);
            // The session list is read after the service call, and only its product codes are
            // kept, as objects with a single ProductCode property.
            Grid = JsonConvert.DeserializeObject<GridResult<BiddingProduct<Guid>>>(HttpContext.Session.GetString("Productss"));

            // Grid?.Data makes myMembList null when there is no list; the guard below then leaves
            // the earlier "ProductBackUp" value as it was.
            var myMembList = Grid?.Data.Select(x => new { ProductCode = x.ProductCode });

            if (Grid != null)
            {
                HttpContext.Session.SetString("ProductBackUp", JsonConvert.SerializeObject(myMembList));               
            }
            HttpContext.Session.SetString("Productss", JsonConvert.SerializeObject(string.Empty));
            // The response is the service result itself, not the session list.
            return Json(PresentModel);
        }

        /// <summary>
        /// Applies the same normalisation as ReadBidding but makes no service call, answering only
        /// from "Productss" and clearing it.
        /// </summary>
        [HttpPost]
        public IActionResult ReadBiddingExcelEdit([DataSourceRequest]DataSourceRequest request)
        {
            var Grid = new GridResult<BiddingProduct<Guid>>();
            Grid = JsonConvert.DeserializeObject<GridResult<BiddingProduct<Guid>>>(HttpContext.Session.GetString("Productss"));

            HttpContext.Session.SetString("Productss", JsonConvert.SerializeObject(string.Empty));

            if (Grid != null)
            {
                foreach (var item in Grid.Data)
                {
                    if (item.BiddingProductComment == null)
                    {
                        item.BiddingProductComment = "";
                    }
                    if(item.BiddingProductDeliveryDate == DateTime.MinValue)
                    {
                        item.BiddingProductDeliveryDate = null;
                    }
                }
            }
            else
            {
                Grid = new GridResult<BiddingProduct<Guid>>();
                Grid.Data = new List<BiddingProduct<Guid>>();
            }
            return Json(Grid.Data.ToDataSourceResult(request));

        }

        /// <summary>
        /// Feeds the error grid. Unlike the other reads it falls back to an empty list before
        /// clearing the key, so the key is consumed even when nothing was stored.
        /// </summary>
        public IActionResult ReadBiddingExcelError([DataSourceRequest]DataSourceRequest request)
        {
            Guid BiddingID = Guid.Empty;
            var Grid = new GridResult<BiddingProduct<Guid>>();
            // Expects the session key to be set. A cleared grid gives an empty list, and delivery
            // dates are not normalized.
            Grid = JsonConvert.DeserializeObject<GridResult<BiddingProduct<Guid>>>(HttpContext.Session.GetString("Productss"));
            if (Grid == null)
            {
                Grid = new GridResult<BiddingProduct<Guid>>();
                Grid.Data = new List<BiddingProduct<Guid>>();
            }

            HttpContext.Session.SetString("Productss", JsonConvert.SerializeObject(string.Empty));

            foreach (var item in Grid.Data)
            {
                if (item.BiddingProductComment == null)
                {
                    item.BiddingProductComment = "";
                }
            }
            return Json(Grid.Data.ToDataSourceResult(request));
        }

        [HttpPost]
        public async Task<IActionResult> DeleteProduct(Guid ID)
        {
            // The service result is passed back to the caller unchanged.
            var PresentModel = await this._biddingService.DeleteProduct(ID);
            return Json(PresentModel);
        }

        #region Listar Grid

        #region grlindex
        /// <summary>
        /// Lists biddings with no date limits for one fixed functional-area ID.
        /// </summary>
        public async Task<IActionResult> BiddingGrid()
        {
            var PresentModel = await this._biddingService.Read(dateFrom: null, dateTo: null, userFuncionalArea:new Guid("2A97121F-41CA-4C54-98C1-08BBF3AB1FB7"));

            return Json(PresentModel);
        }

        public async Task<IActionResult> CustomerGridEdit(Guid Id)
        {
            var PresentModel = await this._biddingService.BiddingCustomerReadById(Id);
            return Json(PresentModel);
        }
        #endregion

        /// <summary>
        /// Maps the customer to the domain type and creates it, but the response echoes the posted
        /// model, so values set during creation do not come back.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> AddCustomerEdit([FromBody] BiddingCustomerViewModel model)
        {
            var mapper = base.GetMapper<BiddingCustomerViewModel, BiddingCustomer<Guid>>();
            var PresentModel = await _biddingService.BiddingCustomerCreate(mapper.Map(model));
            return Json(model);
        }

        [HttpPost]
        public async Task<IActionResult> DeleteCustomerEdit(Guid ID)
        {
            // The delete result is discarded, and the response is always a JSON null.
            var PresentModel = await this._biddingService.BiddingCustomerDeleteById(ID);
            return Json(null);
        }

        [HttpPost]
        public async Task<IActionResult> ReadCustomerEdit([DataSourceRequest]DataSourceRequest request, Guid itemId)
        {
            // Queries only customers with status Enable for the given item.
            var PresentModel = await this._biddingService.BiddingCustomerQuery(BiddingCustomerStatus.Enable, itemId, request);
            return Json(PresentModel);

        }

        [HttpPost]
        public async Task<IActionResult> ReadSupplier([DataSourceRequest] DataSourceRequest request, Guid BiddingID)
        {
            var PresentModel = await this._biddingService.BiddingSupplierRead(BiddingID, request);            
            return Json(PresentModel);
        }

        [HttpPost]
        public async Task<IActionResult> ReadCategoryEdit([DataSourceRequest]DataSourceRequest request, Guid BiddingID)
        {
            var PresentModel = await this._biddingService.BiddingCategoryRead(BiddingID, request);
            return Json(PresentModel);

        }

        [HttpPost]
        public async Task<IActionResult> DeleteCategoryEdit(Guid ID)
        {
            var PresentModel = await this._biddingService.BiddingCategoryDeleteById(ID);
            return Json(PresentModel);
        }

        [HttpPost]
        public async Task<IActionResult> DeleteSupplier(Guid ID)
        {
            var PresentModel = await this._biddingService.BiddingSupplierDeleteById(ID);
            return Json(PresentModel);
        }

        [HttpPost]
        public async Task<IActionResult> AddSupplier([FromBody] BiddingSupplierViewModel model)
        {            
            // Returns the create result as it is, while AwardedSupplier wraps the same call in a
            // result and message pair.
            var mapper = base.GetMapper<BiddingSupplierViewModel, BiddingSupplier<Guid>>();
            var PresentModel = await _biddingService.BiddingSupplierCreate(mapper.Map(model));
            return Json(PresentModel);
        }

        /// <summary>
        /// Returns {Result, Mensaje}. Result is "success" with a fixed message, or "error" with
        /// every error value joined by "&lt;br/&gt;" for HTML display, or the exception message if
        /// mapping or creation throws. A null service result counts as success.
        /// </summary>
        [HttpPost]
        public async Task<JsonResult> AwardedSupplier([FromBody] BiddingSupplierViewModel model)
        {
            string result = "success";
            string mensaje = "Proceso realizado.";
            try
            {
                var mapper = base.GetMapper<BiddingSupplierViewModel, BiddingSupplier<Guid>>();
                var PresentModel = await _biddingService.BiddingSupplierCreate(mapper.Map(model));
                if (PresentModel != null)
                {
                    if (PresentModel.Errors.Values.Count > 0)
                    {
                        result = "error";
                        mensaje = "";
                        // For example, errors "A" and "B" produce "A<br/>B<br/>", ending with a
                        // trailing break.
                        foreach (string m in PresentModel.Errors.Values)
                        {
                            mensaje += m + "<br/>";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result = "error";
                mensaje = ex.Message;
            }
            var JsonMensaje = new
            {
                Result = result,
                Mensaje = mensaje                
            };
            return Json(JsonMensaje);
        }

        /// <summary>
        /// Sets AwardedSupplier to the route's Visible flag on every row read for the ID, but saves
        /// only the first row back through the create call.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> AddSupplier(Guid Id, Boolean Visible)
        {
            var PresentModel = await this._biddingService.BiddingSupplierReadById(Id);

            var m = PresentModel.Data.ToList();
            foreach (var item in m)
            {
                item.AwardedSupplier = Visible;
            }
            var mapper = base.GetMapper<BiddingSupplierViewModel, BiddingSupplier<Guid>>();
            var PresentModel1 = await _biddingService.BiddingSupplierCreate(mapper.Map(m.FirstOrDefault()));
            return Json(PresentModel1);
        }

        /// <summary>
        /// Follows the same pattern as the GET AddSupplier: PodiumCriteria takes the Visible flag
        /// on all rows read, and only the first row is sent to BiddingCategoryCreate.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> AddCategory(Guid Id, Boolean Visible)
        {
            var PresentModel = await this._biddingService.BiddingCategoryReadById(Id);

            var m = PresentModel.Data.ToList();
            foreach (var item in m)
            {
                item.PodiumCriteria = Visible;
            }
            var mapper = base.GetMapper<BiddingPodiumCategoryViewModel, BiddingPodiumCategory<Guid>>();
            var PresentModel1 = await _biddingService.BiddingCategoryCreate(mapper.Map(m.FirstOrDefault()));

            return Json(PresentModel1);
        }

        [HttpPost]
        public async Task<IActionResult> ReadViewBidding([DataSourceRequest]DataSourceRequest request, Guid BiddingStatusID, Guid CategoryID)
        {
            // Passes a fixed fourth ID along with the status and category filters.
            var PresentModel = await this._biddingService.ReadViewBidding(BiddingStatusID, CategoryID, request, new Guid("1ACE1BAA-4FDF-49AF-9BA2-F20F15ADAF1F"));
            return Json(PresentModel);

        }
        #endregion
        #region Load PopUp View

        #region Load PopUp View of Grid Product

        /// <summary>
        /// Reads with empty product and bidding IDs and no grid request, and returns only the first
        /// row, or a JSON null when there is none.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ProductDetail()
        {
            Guid Zero = Guid.Empty;
            var productDetailResult = await this._biddingService.ProductDetailRead(Zero, Zero, null);
            var productDetailResultEntert = productDetailResult.Data.FirstOrDefault();
            return Json(productDetailResultEntert);
        }

        public async Task<IActionResult> GridProductDetail([DataSourceRequest]DataSourceRequest request, Guid ProductID, Guid BiddingID)
        {
            var productDetailResult = await this._biddingService.ProductDetailRead(ProductID, BiddingID, request);
            return Json(productDetailResult);
        }
        #endregion

        #region LoadPopUpOffer
        [HttpGet("[controller]/[action]/{ProductID}/{BiddingID}/{Lock}/{EnableToEditBiddingStatus}")]
        public async Task<IActionResult> GridOffer(Guid ProductID, Guid BiddingID, bool Lock, bool EnableToEditBiddingStatus)
        {
            // The view receives the lock flag as ViewBag.Status and the edit-permission flag as
            // ViewBag.State.
            ViewBag.Status = Lock;
            ViewBag.State = EnableToEditBiddingStatus;
            return View();
        }

        public async Task<IActionResult> ReadGridOffer([DataSourceRequest]DataSourceRequest request, Guid BiddingID, Guid ProductID)
        {
            var productDetailResult = await this._biddingService.OfferRead(BiddingID, ProductID, request);
            return Json(productDetailResult);
        }
        #endregion

        #region Update Awarded Supplier

        /// <summary>
        /// Reads the criteria grid twice for the same product, bidding and criteria type, changing
        /// only the boolean flag. The true read goes out as Data and the false read as
        /// DataCriteria, and the three route IDs are echoed back.
        /// </summary>
        [HttpGet("[controller]/[action]/{ProductID}/{BiddingID}/{BiddingProductID}")]
        public async Task<IActionResult> AwardProduct(Guid ProductID, Guid BiddingID, Guid BiddingProductID)
        {
            var criteriaSupplier = await this._biddingService.CriteriaGridRead(ProductID, BiddingID,
                new Guid("F2562D67-63EB-40F3-94AE-AE594952786B"), false, null);

            var criteria = await this._biddingService.CriteriaGridRead(
                ProductID, BiddingID, new Guid("F2562D67-63EB-40F3-94AE-AE594952786B"), true, null);

            dynamic dy = new ExpandoObject();
            dy.Data = criteria.Data;
            dy.DataCriteria = criteriaSupplier.Data;
            dy.ProductID = ProductID;
            dy.BiddingID = BiddingID;
            dy.BiddingProductID = BiddingProductID;
            // Ignoring reference loops makes Newtonsoft skip a reference that points back into the
            // criteria object graph instead of throwing while serialising.
            return Json(dy,new Newtonsoft.Json.JsonSerializerSettings()
            {
                ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore
            });
        }

        /// <summary>
        /// Saves the posted offer, then may move the bidding forward. The per-product checks run
        /// only when the signed-in account is among the emails returned for the buyers' functional
        /// areas. A bidding that ends up in D0A7FAB9 is moved on to 956120E6 in the same request.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> UpdAward([FromBody] BiddingOfferSupplierViewModel model)
        {
            var mapper = base.GetMapper<BiddingOfferSupplierViewModel, BiddinOfferSupplier<Guid>>();
            // This status value is read before the offer is saved, so it reflects the state before
            // this update.
            var biddingStateID = (await _biddingService.ReadBiddingStatusGeneral(Guid.Empty, new Guid("858AF5CD-4076-4042-00DA-08D641058DC0"), null)).Data;
            await _biddingService.BiddingOfferSupplierUpdateAsync(mapper.Map(model), Guid.Empty, this.GetIdentityName());

            var IsBuyer = (await _biddingService.BiddingCustomerQueryByBiddingId(model.BiddingID)).Data;
            if (biddingStateID.AnyWithNull())
            {
                // Distinct removes functional areas shared by several buyers before the lookup.
                var Searchresult = await this._biddingService.BiddingExternalFunctionality(IsBuyer.Select(a => a.UserFunctionalAreaID).Distinct());
                var presentModelOfferSearch = await this._biddingService
                 .BiddingOfferRead(model.BiddingID, new Guid("F2562D67-63EB-40F3-94AE-AE594952786B"), new Guid?()
                 , request: null, existstSupplierOffert: true);

                if (presentModelOfferSearch.Data != null)
                {
                    // Offers are grouped by bidding product, and amountProducts is the number of
                    // groups; for example, offers on three products give 3.
                    var presentModelOffers = presentModelOfferSearch.Data.GroupBy(x => x.BiddingProductID).ToList();
                    int amountProducts = presentModelOffers?.Select(x => x.Key).Distinct().Count() ?? 0;
                    int amountCheckedProducts = 0;
                    List<Guid> BiddingSupplierStatusID = new List<Guid>();
                    string mail = this.GetADUserAccount();
                    // When the account is not in the list, the loop is skipped, leaving
                    // amountCheckedProducts at 0 and the status list empty. With products present,
                    // the first test below then fails and the else test passes, since All is true
                    // on an empty list. With no products at all, 0 equals 0 and the state moves to
                    // D0A7FAB9.
                    if (Searchresult.Data.Select(i => i.Email).ToList().Contains(mail))
                        foreach (IGrouping<Guid, BiddinOfferSupplier<Guid>> grouping in presentModelOffers)
                        {
                            // Statuses from every group are collected, and the checks below read
                            // that list.
                            BiddingSupplierStatusID.AddRange(grouping.Select(x => x.BiddingSupplierStatusID));
                            var stateAwarded = grouping.Any(y =>
                               y.BiddingSupplierStatusID == new Guid("5D5A8A2F-8298-489A-8D69-F44C25053BBD"))
                               && !grouping.Any(y => y.BiddingSupplierStatusID
                                                   == new Guid("0038DE96-05E2-4E4D-B5E7-9E339B1C009B"));
                            if (stateAwarded) amountCheckedProducts++;
                        }
                    // Moves the bidding to D0A7FAB9 only when every product group was counted as
                    // checked and the statuses collected from all groups contain no CE051516 entry.
                    // For example, 4 products with 4 checked moves the state, while 4 products
                    // with 3 checked falls to the else branch.
                    if (amountProducts == amountCheckedProducts && BiddingSupplierStatusID.All(x => x != new Guid("CE051516-43D6-4012-937A-969FE3BC2CAD")))
                        await _biddingService.BiddingUpdateStateAsync(model.BiddingID, new Guid("D0A7FAB9-8635-4E54-8FA8-8066D554304B"));
                    else
                    {
                        // When nothing was checked and every collected status is CE051516, the
                        // state moves to 38C58D2F only if the C80007CE status count is above zero.
                        if (amountCheckedProducts == 0 && BiddingSupplierStatusID.All(x => x == new Guid("CE051516-43D6-4012-937A-969FE3BC2CAD")))
                        {
                            int PodiumCriteriaStatusApprovedCP = (await this._biddingService.ReadBiddingStatusGeneral(Guid.Empty, new Guid("C80007CE-277F-4A93-1C9F-08D649FC42AD"), null)).Data;
                            if (PodiumCriteriaStatusApprovedCP > 0)
                                await this._biddingService.BiddingUpdateStateAsync(model.BiddingID, new Guid("38C58D2F-A0A4-47DC-ADD5-042934CB86D5"));
                        }
                    }
                }
                // Rereads the bidding after any move above, so the follow-on step also runs when
                // D0A7FAB9 was already its state.
                var BiddingAwardStateCurrent = (await _biddingService.BiddingQueryByID(model.BiddingID)).Data;
                if (BiddingAwardStateCurrent.FirstOrDefault().BiddingStatusID == new Guid("D0A7FAB9-8635-4E54-8FA8-8066D554304B"))
                {

                  await _biddingService.BiddingUpdateStateAsync(model.BiddingID, new Guid("956120E6-424F-451C-9F84-2CF33B017113"));
                }

            }
            // The response echoes the posted model, not the saved entity.
            return Json(model);
        }

        /// <summary>
        ///Update-Product-Quality
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        public async Task<JsonResult> UpdateProductQuality([Bind(Prefix = "models")]
        IEnumerable<BiddinOfferSupplier<Guid>> model)
        {
            // Offers bind from the "models" prefix, the form in which batch grid updates post
            // them. Each offer runs the stored procedure with its ID and DetailQuality, one after
            // another.
            string result = "success";
            string message = "The product quality has been successfully updated.";
            try
            {
                foreach (var offer in model)
                {
                    offer.CreatedBy = this.GetIdentityName();
                    // Keeping the interpolation as FormattableString hands the service the format
                    // and the two values separately, not one finished string.
                    FormattableString EditOfferSupplier = $"EXEC [Bidding].[BiddingOfferSupplierUpdate] @BiddingOfferSupplierID={offer.BiddingOfferSupplierID},@DetailQuality={offer.DetailQuality}";
                    await _biddingService.ExecuteAsync(EditOfferSupplier);
                }
            }
            catch (Exception ex)
            {
                // A failure stops the loop: offers already run stay updated, later ones are
                // skipped, and the caller gets one generic message under the key "mensaje".
                result = "error";
                message = "An error has occurred while trying to update the product quality. Please contact the Admin.";
            }
            return new JsonResult(new { result = result, mensaje = message });
        }
        #endregion

        /// <summary>
        /// Returns no value. It first clears the evaluation flag on the product's first offer.
        /// Then, for each product group with an awarded offer, it writes podium criteria and marks
        /// that group's first offer as evaluated. Finally it moves the bidding to D0A7FAB9 when
        /// every group counts as checked.
        /// </summary>
        public async Task AwardAutomaticProcess(Guid BiddingID, Guid BiddingProductID)
        {
            var PodiumCriteriaStatusApproved = new Guid("C80007CE-277F-4A93-1C9F-08D649FC42AD");
            var PodiumCriteriaStatusApprovedValue = (await this._biddingService.ReadBiddingStatusGeneral(Guid.Empty, PodiumCriteriaStatusApproved, null)).Data;

            var PodiumCriteriaStatusRejectedCP = new Guid("C9CB569E-C796-4F78-D189-08D649FC42AD");

            var PodiumCriteriaStatusRejectedValue = (await this._biddingService.ReadBiddingStatusGeneral(Guid.Empty, PodiumCriteriaStatusRejectedCP, null)).Data;
            // The difference of the two status counts is used as a criteria status value; for
            // example, 7 approved and 2 rejected give 5.
            var PodiumCriteriaStatus = PodiumCriteriaStatusApprovedValue - PodiumCriteriaStatusRejectedValue;

            var criteria = await this._biddingService.CriteriaGridRead(BiddingProductID, BiddingID, new Guid("F2562D67-63EB-40F3-94AE-AE594952786B"), true, null);
            var criteriaSupplierData = await this._biddingService.CriteriaGridRead(BiddingProductID, BiddingID, new Guid("F2562D67-63EB-40F3-94AE-AE594952786B"), false, null);

            // The expando only gathers the two criteria reads. Its Data and DataCriteria are read
            // back below as dynamic, so member access on them is resolved at run time.
            dynamic dy = new ExpandoObject();
            dy.Data = criteria.Data;
            dy.DataCriteria = criteriaSupplierData.Data;
            dy.ProductID = BiddingProductID;
            dy.BiddingID = BiddingID;
            dy.BiddingProductID = BiddingID;

            // The loop clears Evaluation on every offer in memory, but only the first offer is
            // saved.
            var offerAwarded = await this._biddingService.OfferRead(BiddingID, BiddingProductID, null);
            if (offerAwarded.Data != null)
            {
                var m = offerAwarded.Data.ToList();
                foreach (var item in m)
                {
                    item.Evaluation = false;
                }
                var mapper = base.GetMapper<BiddingOfferSupplierViewModel, BiddinOfferSupplier<Guid>>();
                await _biddingService.BiddingOfferSupplierUpdateAsync(mapper.Map(m.FirstOrDefault()), Guid.Empty, this.GetIdentityName());
            }

            var criteriaSupplierEva = dy.Data;
            var criteriaSupplier = dy.DataCriteria;

            if(criteriaSupplierEva != null)
            {
                var presentModelOfferSearch = await this._biddingService
                    .BiddingOfferRead(BiddingID, new Guid("F2562D67-63EB-40F3-94AE-AE594952786B"), new Guid?()
                    , request: null, existstSupplierOffert: true);

                if(presentModelOfferSearch.Data != null)  
                {
                    var presentModelOffers = presentModelOfferSearch.Data
                        .GroupBy(x => x.BiddingProductID).ToList();

                    int amountProducts = presentModelOffers?.Select(x => x.Key).Distinct().Count() ?? 0;

                    int amountCheckedProducts = 0;

                    foreach (var grouping in presentModelOffers)  
                    {
                        // With no supplier criteria rows, each group sets amountCheckedProducts to
                        // amountProducts, so the final test passes and the state moves without any
                        // criteria being written.
                        if (criteriaSupplier.Count > 0)
                        {
                            var BiddingSupplierStatusID = grouping.Select(x => x.BiddingSupplierStatusID).ToList();
                            var stateAwarded = grouping.Any(y =>
                                                y.BiddingSupplierStatusID == new Guid("5D5A8A2F-8298-489A-8D69-F44C25053BBD"));
                            if (stateAwarded)
                            {
                                var ProductID = grouping.FirstOrDefault().BiddingProductID;
                                var biddingID = grouping.FirstOrDefault().BiddingID;

                                // The supplier comes from the first supplier-criteria row for
                                // every group, not from the group's own offers.
                                int SupplierID = criteriaSupplier[0].SupplierID;

                                    var criteriaData =
                                        await this._biddingService
                                            .CriteriaGridRead(ProductID, BiddingID
                                                , new Guid("F2562D67-63EB-40F3-94AE-AE594952786B")
                                                , true
                                                , request: null);

                               
                                    foreach (var item in criteriaData.Data)
                                    {
                                        item.Data.ToList().ForEach((param1) => { param1.PodiumCriteriaStatusID = PodiumCriteriaStatus; });

                                        // Each criteria row is saved twice, and the two versions
                                        // differ only in status: first the approved-minus-rejected
                                        // difference, then the approved count. Each version gets a
                                        // fresh ID and the justification "Award automatically".
                                        BiddingPodiumCriteriaViewModel modelData = new BiddingPodiumCriteriaViewModel
                                        {
                                            Error = 0,
                                            ErrorMsg = "",
                                            New = false,
                                            ID = Guid.NewGuid(),
                                            Criteria = item.Expanded,
                                            PodiumCriteriaStatusID = PodiumCriteriaStatus,
                                            ProductID = grouping.FirstOrDefault().BiddingProductID,
                                            BiddingID = BiddingID,
                                            SupplierID = SupplierID,
                                            BiddingSupplierStatusID = new Guid("21F66680-B1F0-4A43-A00A-17D6A457E040"),
                                            CriteriaType = new Guid("F2562D67-63EB-40F3-94AE-AE594952786B"),
                                            Justification = "Award automatically"
                                        };

                                        BiddingPodiumCriteriaViewModel modelData1 = new BiddingPodiumCriteriaViewModel
                                        {
                                            Error = 0,
                                            ErrorMsg = "",
                                            New = false,
                                            ID = Guid.NewGuid(),
                                            Criteria = item.Expanded,
                                            PodiumCriteriaStatusID = PodiumCriteriaStatusApprovedValue,
                                            ProductID = grouping.FirstOrDefault().BiddingProductID,
                                            BiddingID = BiddingID,
                                            SupplierID = SupplierID,
                                            BiddingSupplierStatusID = new Guid("21F66680-B1F0-4A43-A00A-17D6A457E040"),
                                            CriteriaType = new Guid("F2562D67-63EB-40F3-94AE-AE594952786B"),
                                            Justification = "Award automatically"
                                        };
                                        var mapperpodium = base.GetMapper<BiddingPodiumCriteriaViewModel, BiddingPodiumCriteria<Guid>>();

                                        await this._biddingService.BiddingCriteriaUpdateAsync(mapperpodium.Map(modelData)
                                            , SupplierID, this.GetIdentityName());

                                        await this._biddingService.BiddingCriteriaUpdateAsync(mapperpodium.Map(modelData1)
                                            , SupplierID, this.GetIdentityName());
                                    }

                                // After the criteria writes, the group's offers are read again,
                                // and only the first is saved with Evaluation true and the
                                // automatic-award texts.
                                var offerAwardedUdpate = await this._biddingService.OfferRead(biddingID, ProductID, null);
                                if (offerAwardedUdpate.Data != null)
                                {
                                    var m = offerAwardedUdpate.Data.ToList();
                                    foreach (var item in m)
                                    {
                                        item.Evaluation = true;
                                        item.AwardedDescription = "Award automatically";
                                        item.Justification = "Award automatically";
                                    }
                                    var mapper1 = base.GetMapper<BiddingOfferSupplierViewModel, BiddinOfferSupplier<Guid>>();
                                    await _biddingService.BiddingOfferSupplierUpdateAsync(mapper1.Map(m.FirstOrDefault()), Guid.Empty, this.GetIdentityName());
                                }

                            }
                            // As in the award check, a group counts as checked when an offer has
                            // 5D5A8A2F and no offer has 0038DE96.
                            var stateRejected = grouping.Any(y =>
                                            y.BiddingSupplierStatusID == new Guid("0038DE96-05E2-4E4D-B5E7-9E339B1C009B"));
                            if (stateAwarded && !stateRejected) amountCheckedProducts++;



                        } else
                        {
                            amountCheckedProducts = amountProducts;
                        }


                    }



                    // For example, 3 product groups with 3 checked move the bidding to D0A7FAB9,
                    // while 2 of 3 leave the state as it is.
                    if (amountProducts == amountCheckedProducts)
                        await this._biddingService.BiddingUpdateStateAsync(BiddingID, new Guid("D0A7FAB9-8635-4E54-8FA8-8066D554304B"));
                }
            }
        }

        #endregion

        #endregion

        #region Proceso de Publicación

        [HttpGet]
        public async Task<IActionResult> BCIndex()
        {
            return RedirectToAction("BCIndex", "BiddingSystem", new { area = "Bidding" });
        }

        [HttpPost]
        public async Task<IActionResult> BCFinish()
        {
            return Json(null);
        }

        [HttpPost]
        public async Task<IActionResult> DateValidate()
        {
            return Json(null);
        }

        [HttpPost]
        public async Task<IActionResult> BCFinishPublish()
        {
            return Json(null);
        }

        public async Task<IActionResult> CBSupplier()
        {
            return Json(null);
        }

        [HttpPost]
        public async Task<IActionResult> BCInfo([FromBody]BiddingViewModel model)
        {
            return Json(null);
        }

        public async Task<IActionResult> CompanyType()
        {
            return View();
        }

        #endregion

        #region CPund

        /// <summary>
        /// Save-Podium-Criteria
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> PodiumCriteriaFinish([FromBody]BiddingPodiumCriteriaViewModel model)
        {
            // The result starts as "YesAutomatic" when the posted status is C80007CE and "success"
            // otherwise; later steps may replace it with "SupplierUnchecked" or "error". The
            // podium criteria are refreshed before any count is read.
            string result = "success";
            if(model.PodiumCriteriaStatusID == new Guid("C80007CE-277F-4A93-1C9F-08D649FC42AD"))
            {
                result = "YesAutomatic";

            }
            string message = "The podium criteria request initiated.";
            await this._biddingService.RefreshBiddingPodiumCriteria();

            int pending = 0;
            int genPod = 0;
            // Comparing the string forms gives the same answer as comparing with Guid.Empty. The
            // two branches split on whether a bidding supplier was posted.
            if (model.BiddingSupplierID.ToString() != Guid.Empty.ToString())
            {
                var CriteriaSupplier = await this._biddingService.BiddingSupplierReadById(model.BiddingSupplierID);

                // Counts are read only for criteria types other than F2562D67. For that type,
                // pending and genPod stay 0 and the state step below runs.
                if (model.CriteriaType != new Guid("F2562D67-63EB-40F3-94AE-AE594952786B"))
                {
                    int PodiumCriteriaStatusApproved = (await this._biddingService.ReadBiddingStatusGeneral(Guid.Empty, new Guid("C80007CE-277F-4A93-1C9F-08D649FC42AD"), null)).Data;
                    int PodiumCriteriaStatusRejectedCP = (await this._biddingService.ReadBiddingStatusGeneral(Guid.Empty, new Guid("C9CB569E-C796-4F78-D189-08D649FC42AD"), null)).Data;
                    int PodiumCriteriaStatus = PodiumCriteriaStatusApproved - PodiumCriteriaStatusRejectedCP;

                    var PresentModel = await this._biddingService.PodiumCriteriasCheckReadForView(Guid.Empty, model.BiddingID, PodiumCriteriaStatus, null);
                    if (PresentModel != null)
                    {
                        var suppliers = CriteriaSupplier.Data.FirstOrDefault().Supplier;
                        // The view result is turned back into a grid through its ToString JSON,
                        // and only the first row's pending-supplier and general-podium counts are
                        // kept.
                        var result1 = JsonConvert.DeserializeObject<GridResult<VunSupplierCriteriaView>>(PresentModel.ToString());
                        var presentCriteriasCheck = result1.Data;
                        var FirstElement = presentCriteriasCheck.FirstOrDefault();
                        pending = FirstElement.supplierscriteriaspending;
                        genPod = FirstElement.suppliersgeneralpodium;
                    }
                }
            }
            else
            {
                // With no supplier posted, the supplier row is looked up by the model's own ID. A
                // supplier not marked awarded is reported as "SupplierUnchecked", and the save
                // below still runs.
                var supplierCriteria = (await this._biddingService.BiddingSupplierReadById(model.ID)).Data.FirstOrDefault();
                if (supplierCriteria.AwardedSupplier != true)
                {
                    result = "SupplierUnchecked";
                }
            }
            // The state moves only when both counts are zero; for example, a pending count of 2
            // skips straight to the save.
            if (pending == 0 && genPod == 0)
            {
                string mail = this.GetADUserAccount();
                var PodiumCriterias = await this._biddingService.BiddingPodiumCriteriasQueryByBidding(model.BiddingID);
                var podiumCriteriasList = PodiumCriteriaManagement.FilteredPodiumCriteria(PodiumCriterias.Data, mail).Data;

                var presentModelOfferSearch = this._biddingService.BiddingOfferRead(model.BiddingID, null, new Guid("F2562D67-63EB-40F3-94AE-AE594952786B"), request: null, existstSupplierOffert: true);
                // Reading Result waits synchronously for the offer read started on the line above.
                if (presentModelOfferSearch.Result != null)
                {

                    // If the filtered list still holds criteria for this account, the action
                    // returns a JSON null at once, so neither the state change nor the saves below
                    // run.
                    if (podiumCriteriasList.Any() == true)
                        return Json(null);
                    else
                    {
                        // Status C80007CE moves the bidding to F23E77B1; any other status moves it
                        // to 38C58D2F.
                        if(model.PodiumCriteriaStatusID == new Guid("C80007CE-277F-4A93-1C9F-08D649FC42AD"))
                        {
                            await this._biddingService.BiddingUpdateStateAsync(model.BiddingID, new Guid("F23E77B1-7732-425B-AFF5-1B1E83902BB8"));
                        }
                        else
                            await this._biddingService.BiddingUpdateStateAsync(model.BiddingID, new Guid("38C58D2F-A0A4-47DC-ADD5-042934CB86D5"));
                    }
                }
            }

            // The posted criteria are saved first. The criteria update then takes its supplier ID
            // from the first returned row when a bidding supplier was posted, and otherwise gets
            // the empty bidding supplier ID.
            var mapem = base.GetMapper<BiddingPodiumCriteriaViewModel, BiddingPodiumCriteria<Guid>>();
            var presentModel = await _biddingService.BiddingPodiumCriteriasUpdate(mapem.Map(model));

            var mapper = base.GetMapper<BiddingPodiumCriteriaViewModel, BiddingPodiumCriteria<Guid>>();

            if (model.BiddingSupplierID.ToString() != Guid.Empty.ToString())
                 presentModel = await this._biddingService.BiddingCriteriaUpdateAsync(mapper.Map(model), presentModel.Data[0].SupplierID, this.GetIdentityName());
            else
                presentModel = await this._biddingService.BiddingCriteriaUpdateAsync(mapper.Map(model), model.BiddingSupplierID /*no hay proveedor*/, this.GetIdentityName());

            // A failed criteria update replaces any earlier result with "error"; the response keys
            // are result and message.
            if (presentModel.State == false)
            {
                result = "error";
                message = "An error has occurred while trying to initiate the podium criteria. Please contact the Admin.";
            }

            return new JsonResult(new { result = result, message = message });
        }

        [HttpPost]
        public async Task<IActionResult> AddPodiumCriteriaIndv([FromBody]BiddingPodiumCriteriaViewModel model)
        {
            // Creates the podium criteria and echoes the posted model rather than the service
            // result.
            var mapper = base.GetMapper<BiddingPodiumCriteriaViewModel, BiddingPodiumCriteria<Guid>>();
            var PresentModel = await _biddingService.BiddingPodiumCriteriasCreate(mapper.Map(model));
            return Json(model);
        }

        #endregion
    }
}
