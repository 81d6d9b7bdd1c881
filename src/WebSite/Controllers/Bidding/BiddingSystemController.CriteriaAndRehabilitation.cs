/*
 * Serves the bidding screens' grid and form endpoints. Each action either converts a posted view
 * model to its DTO and sends it to the bidding or product client, answering with the model-state
 * errors as a Kendo DataSourceResult, or reads a grid from a client and maps each record to a view
 * model before Kendo applies the request's paging, sorting and filtering. The product-list actions
 * build tenders by copying existing biddings, add copies for product-list entries whose event
 * title is not yet used, and create them one at a time. Several actions share state through
 * session keys: AwardMassive stores a bidding ID that ExportAward reads, and LoadProductsMassive
 * stores validation results that ReadGridConflictsAwardMassive reads once and then clears.
 */
using ExcelDataReader;
using Galsavel.Milefen.Api.Contracts;
using Galsavel.Milefen.Api.Services.Office;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.ContactInformation;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Payment;
using Galsavel.Milefen.Core.Domain.Preferences;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.Tax;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Properties;
using Galsavel.Milefen.Infrastructure.Crosscutting.Monitoring;
using Galsavel.Milefen.UI.Services.Contracts;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WebSite.Models.Bidding;
using WebSite.Models.Extender;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        #region PodiumCriteria

        /// <summary>
        /// Creates a podium criterion from the template form by converting the posted view model to
        /// its DTO and adding it through the bidding client.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> AddPodiumCriteriaTemplate([FromBody] BiddingPodiumCriteriaViewModel model)
        {
            // IsValid already implies no errors. With both checks, a post whose binding or
            // validation failed skips the client call and only its errors are returned.
            if (ModelState.IsValid && ModelState.ErrorCount == 0)
            {
                await Client.Client.BiddingClient.AddPodiumCriteriaAsync(model.ConvertTo<BiddingPodiumCriteriaDTO>());
            }
            // The grid's error handler reads the model state from this DataSourceResult shape.
            // After a successful add it carries no errors.
            return Json(ModelState.ToDataSourceResult());
        }

        /// <summary>
        /// Same flow as AddPodiumCriteriaTemplate, posted from the individual-edit grid.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> AddPodiumCriteriaIndvEdit([FromBody] BiddingPodiumCriteriaViewModel model)
        {
            if (ModelState.IsValid && ModelState.ErrorCount == 0)
            {
                await Client.Client.BiddingClient.AddPodiumCriteriaAsync(model.ConvertTo<BiddingPodiumCriteriaDTO>());

            }
            return Json(ModelState.ToDataSourceResult());
        }

        /// <summary>
        /// Copies an existing criterion as a new record: the posted values are re-added after the
        /// posted ID has been cleared.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> AddPodiumCriteriaTemplateEdit([FromBody] BiddingPodiumCriteriaViewModel model)
        {
            if (ModelState.IsValid && ModelState.ErrorCount == 0)
            {
                // The lookup must run before the next line resets model.ID, because it needs the
                // original criterion's ID.
                var orgTemplatePodium = await Client.Client.BiddingClient.GetPodiumCriteriaByIDAsync(model.ID);
                // After the reset, the converted DTO no longer carries the template criterion's
                // ID.
                model.ID = Guid.Empty;
                var criteriaAdded = await Client.Client.BiddingClient.AddPodiumCriteriaAsync(model.ConvertTo<BiddingPodiumCriteriaDTO>());
                
            }
            return Json(ModelState.ToDataSourceResult());
        }

        /// <summary>
        /// Deletes without checking model state, so the returned result holds only binding errors,
        /// if there are any.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> DeletePodiumCriteria(Guid ID)
        {
            await Client.Client.BiddingClient.DeletePodiumCriteriaAsync(ID);
            return Json(ModelState.ToDataSourceResult());
        }

        [HttpPost]
        public async Task<IActionResult> DeletePodiumCriteriaEdit(Guid ID)
        {
            await Client.Client.BiddingClient.DeletePodiumCriteriaAsync(ID);
            return Json(ModelState.ToDataSourceResult());
        }

        /// <summary>
        /// itemId must be GUID text: new Guid throws FormatException on malformed text and
        /// ArgumentNullException on null.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadPodiumCriteria([DataSourceRequest] DataSourceRequest request, string itemId)
        {
            Guid ItemID = new Guid(itemId);
            // The records come from GridCategoryAsync and are mapped with the podium-criteria
            // mapper. Kendo then pages, sorts and filters the mapped sequence in memory.
            var result = ((await Client.Client.BiddingClient.GridCategoryAsync(ItemID))).RecordSet.Select(g => g.AsBiddingPodiumCriteriaViewModel());
            return Json((result.ToDataSourceResult(request)));
        }

        /// <summary>
        /// Same read as ReadPodiumCriteria, bound to the edit grid.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadPodiumCriteriaEdit([DataSourceRequest] DataSourceRequest request, string itemId)
        {
            Guid ItemID = new Guid(itemId);
            var result = ((await Client.Client.BiddingClient.GridCategoryAsync(ItemID))).RecordSet.Select(g => g.AsBiddingPodiumCriteriaViewModel());
            return Json((result.ToDataSourceResult(request)));
        }

        #endregion

        #region Bidding Category

        /// <summary>
        /// Unlike ReadCategory, this read pages with the Request object returned inside the
        /// client's result, not with a request bound from the query.
        /// </summary>
        public async Task<IActionResult> CategoryGrid(Guid Id)
        {
            var result = await Client.Client.BiddingClient.GridCategoryAsync(Id);
            return Json(result.RecordSet.Select(r => r.AsBiddingCategoryViewModel()).ToDataSourceResult(result.Request));
        }

        /// <summary>
        /// Same read as CategoryGrid, used by the edit screen.
        /// </summary>
        public async Task<IActionResult> GridCategoryEdit(Guid Id)
        {
            var result = await Client.Client.BiddingClient.GridCategoryAsync(Id);
            return Json(result.RecordSet.Select(r => r.AsBiddingCategoryViewModel()).ToDataSourceResult(result.Request));
        }

        /// <summary>
        /// Adds a category only when the posted model is valid. Errors come back in the usual
        /// DataSourceResult shape.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> AddCategory([FromBody] BiddingCategoryViewModel model)
        {
            if (ModelState.IsValid && ModelState.ErrorCount == 0)
            {
                await Client.Client.BiddingClient.AddCategoryAsync(model.ConvertTo<BiddingCategoryDTO>());
            }
            return Json(ModelState.ToDataSourceResult());
        }

        [HttpPost]
        public async Task<IActionResult> AddCategoryEdit([FromBody] BiddingCategoryViewModel model)
        {
            if (ModelState.IsValid && ModelState.ErrorCount == 0)
            {
                await Client.Client.BiddingClient.AddCategoryAsync(model.ConvertTo<BiddingCategoryDTO>());

            }
            return Json(ModelState.ToDataSourceResult());
        }

        [HttpPost]
        public async Task<IActionResult> DeleteCategory(Guid ID)
        {
            await Client.Client.BiddingClient.DeleteCategoryAsync(ID);
            return Json(ModelState.ToDataSourceResult());
        }

        /// <summary>
        /// new Guid(itemId) throws on null or malformed text, so the grid must send a valid ID.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadCategory([DataSourceRequest] DataSourceRequest request, string itemId)
        {
            var result = (await Client.Client.BiddingClient.GridCategoryAsync(new Guid(itemId))).RecordSet.Select(g => g.AsBiddingCategoryViewModel());
            return Json((result.ToDataSourceResult(request)));
        }

        #endregion

        #region Bidding Supplier

        /// <summary>
        /// Adds a supplier only when the posted model is valid.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> CBAddSupplier([FromBody] BiddingSupplierViewModel model)
        {
            if (ModelState.IsValid && ModelState.ErrorCount == 0)
            {                
                    await Client.Client.BiddingClient.AddSupplierAsync(model.ConvertTo<BiddingSupplierDTO>());
            }
            return Json(ModelState.ToDataSourceResult());
        }

        /// <summary>
        /// Both values come from the path, for example POST
        /// /BiddingSystem/BCGridSupplier/{guid}/true. IsPrivate is passed to GridSupplierAsync
        /// unchanged.
        /// </summary>
        [HttpPost("[controller]/[action]/{Id}/{IsPrivate}")]
        public async Task<IActionResult> BCGridSupplier(Guid Id, bool IsPrivate)
        {
            var result = await Client.Client.BiddingClient.GridSupplierAsync(Id, IsPrivate);
            return Json(result.RecordSet.Select(r => r.AsBiddingSupplierViewModel()).ToDataSourceResult(result.Request));
        }

        [HttpPost]
        public async Task<IActionResult> DeleteSupplierBC(Guid ID)
        {
            await Client.Client.BiddingClient.DeleteSupplierAsync(ID);
            return Json(ModelState.ToDataSourceResult());
        }

        /// <summary>
        /// Has the same GUID requirement as the other read actions. IsPrivate binds from the query
        /// or form.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadSupplierBC([DataSourceRequest] DataSourceRequest request, string itemId, bool IsPrivate)
        {
            Guid ItemID = new Guid(itemId);
            var result = (await Client.Client.BiddingClient.GridSupplierAsync(ItemID, IsPrivate)).RecordSet.Select(g => g.AsBiddingSupplierViewModel());
            return Json((result.ToDataSourceResult(request)));
        }

        #endregion 

        #region ProductsList

        /// <summary>
        /// Bulk-creates tenders for the product list that has the fixed ID below. Each existing
        /// bidding is copied with fresh deadlines and fixed defaults, and titles already collected
        /// are skipped. Then each product-list entry whose event title is contained in no collected
        /// title adds one more copy, based on the first bidding. All collected items are created in
        /// order.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> InsertBWDProduct()
        {
            // The empty SendContext leaves filters and includes at their defaults for both grid
            // calls.
            SendContext context = new SendContext();
            var ID = new Guid("c8a2be60-33b2-420a-ac1d-10465a9facd0");
            var listEntity = (await Client.Client.BiddingClient.GetProductListAsync(ID)).Value
                                                     .ConvertTo<List<BiddingProductBaseViewModel>>();

            var lstProducts = await Client.Client.ProductClient.GridProductAsync(context);
            var lstSupp = await Client.Client.BiddingClient.GridBidding(context);
            // Copying the records into a list lets the loop below consume them from the front.
            var pendingBiddings = lstSupp.RecordSet.ToList();
            var itsBC = new BiddingViewModel();
            var lstBC = new List<BiddingViewModel>();

            // Drains the list front to back. Each pass maps the head record, overwrites its dates
            // and defaults, and removes it, so the loop runs once per record and ends when the
            // list is empty.
            while (pendingBiddings.Count > 0)
            {
                itsBC = pendingBiddings.First().AsBiddingViewModel();
                // The day is clamped to the fixed month's length, so a current day of 31 becomes
                // 30 instead of making the DateTime constructor throw ArgumentOutOfRangeException.
                itsBC.CreatedDate = new DateTime(2017, 9, Math.Min(DateTime.Now.Day, DateTime.DaysInMonth(2017, 9)));
                itsBC.CreatedBy = "AlexM";
                // All deadlines are offsets from now: offer in 6 days and supplier reply in 9.
                // Award validity runs 9, 10, 12 and 15 days for first to fourth place.
                itsBC.DeadLineToOffer = System.DateTime.Now.AddDays(6);
                itsBC.DeadLineToReplySupplier = System.DateTime.Now.AddDays(9);
                itsBC.FirstPlaceAwardValidate = System.DateTime.Now.AddDays(9);
                itsBC.SecondPlaceAwardValidate = System.DateTime.Now.AddDays(10);
                itsBC.ThirdPlaceAwardValidate = System.DateTime.Now.AddDays(12);
                itsBC.FourthPlaceAwardValidate = System.DateTime.Now.AddDays(15);
                itsBC.TimePreference = 15;
                itsBC.BiddingCategoryID = new Guid("a5c9e986-1f14-e711-80df-000c29943839");
                itsBC.EstimationPrice = 127.00M;
                // Every tender gets the first product in the product grid. First() throws
                // InvalidOperationException when that grid is empty.
                itsBC.ProductID = lstProducts.RecordSet.First().ID;
                itsBC.FinishBiddingDate = new DateTime(2017, 9, 30);

                // The duplicate check matches by substring. A kept title that contains the new
                // title counts as a match, so a kept "Cable 10m" blocks a later "Cable", but not
                // the reverse.
                var ItemFounded = lstBC.FirstOrDefault(l => l.Title.Contains(itsBC.Title));

                if (ItemFounded == null)
                    lstBC.Add(itsBC);
                // Remove deletes the first element equal to the head, which here is the head
                // record itself.
                pendingBiddings.Remove(pendingBiddings.First());
            }

            // Adds one tender per product-list entry whose EventTitle is contained in no collected
            // title. Entries that match are skipped.
            listEntity.ForEach(entity =>
            {
                if (!lstBC.Any(l => l.Title.Contains(entity.EventTitle)))
                {
                    // Each added tender starts as a fresh mapping of the first bidding record and
                    // inherits that record's remaining fields. First() throws when the bidding
                    // grid is empty.
                    itsBC = lstSupp.RecordSet.First().AsBiddingViewModel();
                    itsBC.CreatedDate = System.DateTime.Now;
                    itsBC.CreatedBy = "Sam L";
                    itsBC.DeadLineToOffer = System.DateTime.Now.AddDays(6);
                    itsBC.DeadLineToReplySupplier = System.DateTime.Now.AddDays(9);
                    itsBC.FirstPlaceAwardValidate = System.DateTime.Now.AddDays(9);
                    itsBC.SecondPlaceAwardValidate = System.DateTime.Now.AddDays(10);
                    itsBC.ThirdPlaceAwardValidate = System.DateTime.Now.AddDays(12);
                    itsBC.FourthPlaceAwardValidate = System.DateTime.Now.AddDays(15);
                    itsBC.TimePreference = 15;
                    itsBC.BiddingCategoryID = new Guid("a5c9e986-1f14-e711-80df-000c29943839");


                    // Only the estimation price and end date come from the product-list entry. The
                    // other values come from the template record and the fixed defaults.
                    var Item = entity.AsBiddingViewModel();
                    itsBC.EstimationPrice = Item.EstimationPrice;
                    itsBC.ProductID = lstProducts.RecordSet.First().ID;
                    itsBC.FinishBiddingDate = entity.BiddingEndDate;
                    lstBC.Add(itsBC);
                }
            });

            var lstItems = lstBC;
            // Each CreateAsync call is awaited in turn, so every creation has finished when the
            // response is sent.
            foreach (var e in lstItems)
            {
                await Client.Client.BiddingClient.CreateAsync(e.ConvertTo<BiddingDTO>());
            }

            return Json("Ok");
        }

        /// <summary>
        /// Single-entry variant. It copies every existing bidding, adds one tender for the posted
        /// product-list entry when no copied title contains its event title, creates all of them,
        /// and then marks that entry as processed.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> InsertBWDProductIndv([FromBody]BiddingProductViewModel model)
        {
            if (ModelState.IsValid && ModelState.ErrorCount == 0)
            {
                SendContext context = new SendContext();
                // The same list ID is used for the lookup here and for the update at the end, so
                // both calls address the same product list.
                var ID = new Guid("0f3a17e1-6e90-4763-9ca1-1134e529195d");
                var listEntity = (await Client.Client.BiddingClient.GetProductByIdAsync(model.BiddingProductID, ID))
                    .Value.ConvertTo<BiddingProductBaseViewModel>();

                var lstProducts = await Client.Client.ProductClient.GridProductAsync(context);
                var lstSupp = (await Client.Client.BiddingClient.GridBidding(context)).RecordSet.ToList();
                // Taken before the loop empties lstSupp, so the template survives the loop. It is
                // null when the grid has no records.
                var templateBidding = lstSupp.FirstOrDefault();

                var itsBC = new BiddingViewModel();
                var lstBC = new List<BiddingViewModel>();
                // Unlike InsertBWDProduct, this loop has no title check, so every existing record
                // yields exactly one tender.
                while (lstSupp.Count > 0)
                {
                    itsBC = lstSupp.First().AsBiddingViewModel();
                    itsBC.CreatedDate = new DateTime(2017, 10, DateTime.Now.Day);
                    itsBC.CreatedBy = "Sam Lee";
                    itsBC.DeadLineToOffer = System.DateTime.Now.AddDays(6);
                    itsBC.DeadLineToReplySupplier = System.DateTime.Now.AddDays(9);
                    itsBC.FirstPlaceAwardValidate = System.DateTime.Now.AddDays(9);
                    itsBC.SecondPlaceAwardValidate = System.DateTime.Now.AddDays(10);
                    itsBC.ThirdPlaceAwardValidate = System.DateTime.Now.AddDays(12);
                    itsBC.FourthPlaceAwardValidate = System.DateTime.Now.AddDays(15);
                    itsBC.TimePreference = 15;
                    itsBC.BiddingCategoryID = new Guid("a5c9e986-1f14-e711-80df-000c29943839");
                    // getProductQuality is awaited on each pass, once per record.
                    itsBC.ProductQuality = await getProductQuality();
                    itsBC.EstimationPrice = 127.00M;
                    itsBC.ProductID = lstProducts.RecordSet.First().ID;
                    itsBC.FinishBiddingDate = new DateTime(2017, 9, 30);
                    lstBC.Add(itsBC);
                    lstSupp.Remove(lstSupp.First());
                }

                var Items = new List<BiddingDTO>();
                // Same substring rule as the bulk variant: the entry is added only if no collected
                // title contains its EventTitle.
                if (!lstBC.Any(l => l.Title.Contains(listEntity.EventTitle)))
                {
                    itsBC = templateBidding.AsBiddingViewModel();
                    itsBC.CreatedDate = new DateTime(2017, 10, DateTime.Now.Day);
                    itsBC.CreatedBy = "Sam Lee";
                    itsBC.DeadLineToOffer = System.DateTime.Now.AddDays(6);
                    itsBC.DeadLineToReplySupplier = System.DateTime.Now.AddDays(9);
                    itsBC.FirstPlaceAwardValidate = System.DateTime.Now.AddDays(9);
                    itsBC.SecondPlaceAwardValidate = System.DateTime.Now.AddDays(10);
                    itsBC.ThirdPlaceAwardValidate = System.DateTime.Now.AddDays(12);
                    itsBC.FourthPlaceAwardValidate = System.DateTime.Now.AddDays(15);
                    itsBC.TimePreference = 15;
                    itsBC.BiddingCategoryID = new Guid("a5c9e986-1f14-e711-80df-000c29943839");
                    itsBC.ProductQuality = await getProductQuality();
                    var Item = listEntity.AsBiddingViewModel();
                    itsBC.EstimationPrice = Item.EstimationPrice;
                    itsBC.ProductID = lstProducts.RecordSet.First().ID;
                    itsBC.FinishBiddingDate = listEntity.BiddingEndDate;
                    lstBC.Add(itsBC);
                }

                // The view models are converted once here, so the loop below sends the DTOs
                // directly.
                Items = lstBC.ConvertTo<List<BiddingDTO>>();
                // Each call is awaited, so the product list update below runs only after the
                // tenders exist.
                foreach (var e in Items)
                {
                    await Client.Client.BiddingClient.CreateAsync(e);
                }
                //Update product in ProductList    

                listEntity.Processed = true;
                // Processed was set on the same entry object that was read at the start, so this
                // update sends the entry with that flag set.
                await Client.Client.BiddingClient.UpdateProductListAsync(listEntity, ID);
            }
            return Json(ModelState.ToDataSourceResult());
        }

        /// <summary>
        /// Adds one customer when the posted model is valid. This overload has no verb attribute,
        /// while the routed GET overload below serves the form.
        /// </summary>
        public async Task<IActionResult> AddCustomer([FromBody]BiddingCustomerViewModel model)
        {
            if (ModelState.IsValid && ModelState.ErrorCount == 0)
                await Client.Client.BiddingClient.AddCustomerAsync(model.ConvertTo<BiddingCustomerDTO>());

            return Json(ModelState.ToDataSourceResult());
        }

        /// <summary>
        /// ModelState covers the whole bound list and does not change inside the loop, so either
        /// every customer is added or none is. An empty list makes no calls.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> AddCustomers([FromBody] IEnumerable<BiddingCustomerViewModel> models)
        {
            foreach (var model in models)
            {
                if (ModelState.IsValid && ModelState.ErrorCount == 0)
                    await Client.Client.BiddingClient.AddCustomerAsync(model.ConvertTo<BiddingCustomerDTO>());
            }

            return Json(ModelState.ToDataSourceResult());
        }

        /// <summary>
        /// Returns the customer partial view with the form's visibility flag taken from the route.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> AddCustomer(Guid Id, bool Visible)
        {
            CustomerViewModel model = new CustomerViewModel();
            model.CustomerBiddingFormVisible = Visible;
            return PartialView(model);
        }

        /// <summary>
        /// Same read shape as CategoryGrid, for customers.
        /// </summary>
        public async Task<IActionResult> CustomerGrid(Guid Id)
        {
            var result = await Client.Client.BiddingClient.GridCustomerAsync(Id);
            return Json(result.RecordSet.Select(r => r.AsBiddingCustomerViewModel()).ToDataSourceResult(result.Request));
        }

        /// <summary>
        /// Deletes a customer without a model-state check.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> DeleteCustomer(Guid ID)
        {
            await Client.Client.BiddingClient.DeleteCustomerAsync(ID);
            return Json(ModelState.ToDataSourceResult());
        }

        /// <summary>
        /// Same GUID requirement as the other read actions.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadCustomer([DataSourceRequest] DataSourceRequest request, string itemId)
        {
            var result = (await Client.Client.BiddingClient.GridCustomerAsync(new Guid(itemId))).RecordSet.Select(g => g.AsBiddingCustomerViewModel());
            return Json((result.ToDataSourceResult(request)));
        }

        /// <summary>
        /// Builds the podium-criteria form from the product client's criteria list.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> AddPodiumCriteria(Guid Id, bool Visible)
        {
            PodiumCriteriaViewModel model = new PodiumCriteriaViewModel();
            model.CustomerBiddingFormVisible = Visible;
            model.ProducPodiumCriteriatList = (await Client.Client.ProductClient.GetProductPodiumCriteriaListAsync()).ConvertTo<IEnumerable<ProductPodiumCriteriaViewModel>>();
            // The session's TotalPercentage value is reset to "0" each time the form opens, so any
            // total kept in session starts from zero for a new form.
            HttpContext.Session.SetString("TotalPercentage", "0");
            return PartialView(model);
        }

        [HttpPost]
        public async Task<IActionResult> FinishBidding()
        {
            SendContext sendContext = new SendContext();
            var lstBC = (await Client.Client.BiddingClient.GridBidding(sendContext)).RecordSet.ToList();
            return Json(ModelState.ToDataSourceResult());
        }
        #endregion

        #region Rehabilitate

        /// <summary>
        /// Prepares the rehabilitation form with the current date, the entity-type lookup list and
        /// the prequalification flag set to false.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> RehabilitateProduct(Guid Id)
        {
            RehabilitateViewModel model = new RehabilitateViewModel()
            {
                RehabilitateDate = DateTime.Now
            };
            IEnumerable<EntityType> entityTypes = new List<EntityType>();
            // The empty list assigned above is replaced by the client's value before it is used.
            entityTypes = (await Client.Client.ProductClient.GetEntityTypeListAsync()).Value;
            model.LkEntityTypeList = entityTypes.ConvertTo<IEnumerable<LkEntityTypeViewModel>>();
            model.IsAPrecalificate = false;
            return PartialView(model);
        }


        /// <summary>
        /// Marks a posted supplier offer as rehabilitated and updates it.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> UpdRehabilitate([FromBody] BiddingOfferSupplierViewModel model)
        {
            if (ModelState.IsValid && ModelState.ErrorCount == 0)
            {
                var newOffer = model.ConvertTo<BiddingOfferSupplierDTO>();
                // The flag is forced to true on the DTO, whatever value the client posted.
                newOffer.IsRehabilitate = true;
                await Client.Client.BiddingClient.UpdateBiddingOfferSupplierAsync(newOffer);
            }
            return Json(ModelState.ToDataSourceResult());
        }

        #endregion

        #region Utilities

        /// <summary>
        /// Returns the quality list held by _ProductQualityService as JSON.
        /// </summary>
        [HttpGet]
        public JsonResult GetProductQuality()
        {
            var Items = _ProductQualityService.ProductQualityList;
            return Json(Items);
        }

        /// <summary>
        /// Builds the product form with an empty product list plus the quality-type and entity-type
        /// lookups. Each lookup comes from its own awaited client call.
        /// </summary>
        public async Task<IActionResult> GetProducts()
        {
            var model = new BiddingProductViewModel();
            model.ProductList = new List<ProductViewModel>();

            model.QualityPrecalifications = (await Client.Client.ProductClient.GetQualityTypeListAsync()).Value.ConvertTo<List<QualityTypeViewModel>>();
            model.TelecomEntities = (await Client.Client.ProductClient.GetEntityTypeListAsync()).Value.ConvertTo<List<LkEntityTypeViewModel>>();

            return PartialView(model);
        }

        /// <summary>
        /// Fetches the full product grid with a default context and records a successful result
        /// through SetResult before returning it.
        /// </summary>
        private async Task<GridResult<Product<Guid>>> GenerateExcel()
        {
            SendContext sendContext = new SendContext();
            var ExcelGrid = (await Client.Client.ProductClient.GridProductAsync(sendContext));
            SetResult(true);
            return ExcelGrid;
        }

        /// <summary>
        /// Restores the product form from the session key BiddingProductWorkEdit. When that yields
        /// null, a new empty model is used. The product list and both lookups are then reloaded in
        /// either case.
        /// </summary>
        public async Task<IActionResult> GetProductsEdit()
        {
            var Item = TryDeserializeOrDefault<BiddingProductViewModel>(HttpContext.Session.GetString("BiddingProductWorkEdit"));
            if (Item == null)
            {
                Item = new BiddingProductViewModel();
            }

            // The product list is replaced on every call, so any product list held in the session
            // copy is overwritten.
            Item.ProductList = (await ExecuteGetProducsFile()).RecordSet.Select(p => p.AsProductViewModel());
            Item.QualityPrecalifications = (await Client.Client.ProductClient.GetQualityTypeListAsync()).Value.ConvertTo<List<QualityTypeViewModel>>();
            Item.TelecomEntities = (await Client.Client.ProductClient.GetEntityTypeListAsync()).Value.ConvertTo<List<LkEntityTypeViewModel>>();

            return PartialView(Item);
        }

        public async Task<GridResult<Product<Guid>>> ExecuteGetProducsFile()
        {
            SendContext sendContext = new SendContext();
            var Items = (await Client.Client.ProductClient.GridProductAsync(sendContext));
            return Items;
        }


        public IActionResult ExportBiddingtoExcel(Guid Id)
        {
            GenerateBiddingExcel(Id);
            return Json("Ok");
        }

        /// <summary>
        /// Loads the bidding grid with its product, offers and finance award included, and keeps
        /// the record that matches Id. It then renames a template worksheet with a prefix plus the
        /// ID, saves the workbook to memory, and passes the bytes to DownloadFile.
        /// </summary>
        private async Task GenerateBiddingExcel(Guid Id)
        {
            SendContext sendContext = new SendContext();
            List<string> include = new List<string>
            {
                "Product",
                "BiddingOfferSupplier",
                "FinanceAward",
            };

            sendContext.IncludeProperties = include;
            // The ID filter runs in memory, after the whole grid has been fetched.
            var ExcelGrid = (await Client.Client.BiddingClient.GridBidding(sendContext)).RecordSet.Where(p => p.ID == Id).ToList();
            byte[] fileContents;
            Galsavel.Milefen.Api.Services.Common.DocumentGeneratorService DGService = new Galsavel.Milefen.Api.Services.Common.DocumentGeneratorService();
            var BiddingExcelTemplate = DGService.GetBiddingExcelTemplate();

            // ToArray copies the bytes before the stream is disposed, so fileContents stays valid
            // after the using block.
            using (MemoryStream ms = new MemoryStream())
            {
                BiddingExcelTemplate.Workbook.Worksheets[1].Name = "Concurso " + Id;
                BiddingExcelTemplate.SaveAs(ms);
                fileContents = ms.ToArray();
            }

            // The file name is the same prefix plus the ID and an .xlsx extension. For example, ID
            // 1b2c… gives "Concurso 1b2c….xlsx".
            DownloadFile(fileContents, "Concurso " + Id + ".xlsx");
        }

        /// <summary>
        /// Shows one award. It uses the bidding ID stored in session under IDBidding by
        /// AwardMassive, or otherwise the earliest-created bidding whose award strategy key is
        /// Massive. It then loads that bidding and attaches its product's category before
        /// rendering.
        /// </summary>
        public async Task<IActionResult> ExportAward()
        {
            SendContext context = new SendContext();
            var IDBidding = HttpContext.Session.GetString("IDBidding");
            Guid ID;
            if (IDBidding == null)
            {
                var returnObjects2 = (await Client.Client.BiddingClient.BiddingRepository.GetAllAsync());
                // Every remaining key equals Massive, and OrderBy is stable, so the second sort
                // keeps the CreatedDate order.
                returnObjects2 = returnObjects2.Where(e => e.SelectedAwardStrategy.Key == "Massive").OrderBy(e => e.CreatedDate).OrderBy(e => e.SelectedAwardStrategy.Key);
                // ElementAt(0) picks the earliest-created match and throws
                // ArgumentOutOfRangeException when nothing matches.
                ID = returnObjects2.ElementAt(0).ID;
            }

            else
                ID = new Guid(IDBidding);

            var InfoAward = (await Client.Client.BiddingClient.BiddingRepository.GetByIdAsync(ID));
            // The category is loaded separately by the product's CategoryID and assigned to the
            // product, so the view can read it from InfoAward.Product.Category.
            InfoAward.Product.Category = await Client.Client.BiddingClient.BiddingCategoryRepository.GetByIdAsync(InfoAward.Product.CategoryID);

            SetResult(true);
            return PartialView(InfoAward);
        }

        /// <summary>
        /// Finds the awarded biddings created by the user value held in session, with offers and
        /// product included. It stores the first result's ID under IDBidding for ExportAward to
        /// read.
        /// </summary>
        public async Task<IActionResult> AwardMassive(Guid Id)
        {
            SendContext sendContext = new SendContext();
            var OracleUser = HttpContext.Session.GetString("OracleUser");
            // The conditions are combined into one filter over Bidding. Each value is passed as
            // text, such as "TRUE".
            var Expressions = new List<SearchBox>() {
                new SearchBox() { Key = $"Bidding_CreatedBy", Combo = OperatorComparer.Equals, Value = OracleUser.ToString() },
                new SearchBox() { Key = $"IsAwarded", Combo = OperatorComparer.Equals, Value = "TRUE" },
                                                };
            List<string> include = new List<string>
            {
                "BiddingOfferSupplier",
                "Product"
            };
            sendContext.Filter = DynamicLinqExpressions.DynamicExpression<Bidding<Guid>>(Expressions);
            sendContext.IncludeProperties = include;
            var AwardMassive = (await Client.Client.BiddingClient.GridBidding(sendContext)).RecordSet.ToList();
            // AwardMassive[0] throws ArgumentOutOfRangeException when the query returns no
            // bidding.
            HttpContext.Session.SetString("IDBidding", AwardMassive[0].ID.ToString());
            SetResult(true);
            return PartialView();
        }

        #endregion

        #region MassiveRehabilitate

        /// <summary>
        /// Collects the offers on the session user's biddings that are not at the FINISH step and
        /// not published. It flattens each offer with its bidding and product fields into a row and
        /// saves the rows as JSON under MassiveRehabilitateList.
        /// </summary>
        public async Task<IActionResult> ProductQualityMassive(Guid Id)
        {
            SendContext sendContext = new SendContext();
            List<MassiveRehabilitateViewModel> modelResult = new List<MassiveRehabilitateViewModel>();
            var OracleUser = HttpContext.Session.GetString("OracleUser");
            var Expressions = new List<SearchBox>() {
                        new SearchBox() { Key = $"Bidding_CreatedBy", Combo = OperatorComparer.Equals, Value = OracleUser.ToString() },
                        new SearchBox() { Key = $"CurrentStep", Combo = OperatorComparer.NotEqual , Value =  "FINISH" },
                        new SearchBox() { Key = $"IsPublished", Combo = OperatorComparer.Equals, Value = "FALSE" },
                          };
            List<string> include = new List<string>
            {
                "Bidding",
                "Bidding.Product"
            };
            sendContext.Filter = DynamicLinqExpressions.DynamicExpression<BiddingOfferSupplier<Guid>>(Expressions);
            sendContext.IncludeProperties = include;
            // A page size of one million keeps paging from cutting the list short, so the matching
            // offers come back in a single page.
            sendContext.PagingConfig.PageSize = 1000000;
            var MasiveBC = (await Client.Client.BiddingClient.GridBiddingOfferSupplier(sendContext)).RecordSet.ToList();

            var ItsBFS = new MassiveRehabilitateViewModel();
            // ItsBFS gets a freshly mapped object on each pass, so each entry added to modelResult
            // is a separate instance.
            foreach (var MBC in MasiveBC)
            {
                ItsBFS = MBC.AsMassiveRehabilitateViewModel();
                ItsBFS.OfferID = MBC.ID;
                ItsBFS.BiddingTitle = MBC.Bidding.Title;
                ItsBFS.ProductName = MBC.Bidding.Product.Name;
                ItsBFS.ProductQuality = MBC.Bidding.Product.ProductQuality.Value;
                ItsBFS.ProductCode = MBC.Bidding.Product.Code;
                ItsBFS.OracleCode = MBC.Bidding.OracleCode;
                modelResult.Add(ItsBFS);
            }
            HttpContext.Session.SetString("MassiveRehabilitateList", JsonConvert.SerializeObject(modelResult));
            string failMessage = Resources.OperationWasNotSuccessful;
            string successMessage = Resources.OperationWasSuccessful;
            SetResult(isValid: true, success: successMessage, fail: failMessage);
            return PartialView();
        }

        /// <summary>
        /// Works like ProductQualityMassive, but keeps only offers that are neither awarded nor
        /// rehabilitated, does not raise the page size, and stores the raw offer records under
        /// RehabilitateList.
        /// </summary>
        public async Task<IActionResult> RehabilitateMassive(Guid Id)
        {
            SendContext sendContext = new SendContext();
            var OracleUser = HttpContext.Session.GetString("OracleUser");
            var Expressions = new List<SearchBox>() {
                        new SearchBox() { Key = $"Bidding_CreatedBy", Combo = OperatorComparer.Equals, Value = OracleUser.ToString() },
                        new SearchBox() { Key = $"CurrentStep", Combo = OperatorComparer.NotEqual ,Value = "FINISH" },
                        new SearchBox() { Key = $"IsAwarded", Combo = OperatorComparer.Equals, Value = "FALSE" },
                        new SearchBox() { Key = $"IsRehabilitate", Combo = OperatorComparer.Equals, Value = "FALSE" },
                          };
            List<string> include = new List<string>
            {
                    "Bidding",
                    "Bidding.Product"
            };
            sendContext.Filter = DynamicLinqExpressions.DynamicExpression<BiddingOfferSupplier<Guid>>(Expressions);
            sendContext.IncludeProperties = include;
            var RehabilitateMassive = (await Client.Client.BiddingClient.GridBiddingOfferSupplier(sendContext)).RecordSet.ToList();

            HttpContext.Session.SetString("RehabilitateList", JsonConvert.SerializeObject(RehabilitateMassive));
            SetResult(true);
            return PartialView();
        }

        public IActionResult GridConflictsAwardMassive(bool Id)
        {
            var Model = new BiddingViewModel();

            /**Limpia la variable seccion que guarda la respuesta de validar ofertas de carga masiva*/
            HttpContext.Session.SetString("AwardedMassiveProducts", JsonConvert.SerializeObject(string.Empty));
            // Id is the lock flag shown by the conflicts view. Resetting the stored result first
            // means a reopened grid does not show earlier validation rows.
            Model.HasLockProducts = Id;
            return PartialView(Model);
        }

        /// <summary>
        /// The first read returns an empty grid. Later reads return the result that
        /// LoadProductsMassive stored, and fall back to an empty list when that value deserializes
        /// to null.
        /// </summary>
        [HttpPost]
        public IActionResult ReadGridConflictsAwardMassive([DataSourceRequest] DataSourceRequest request, bool FirstTime)
        {
            GridResult<BiddinOfferSupplier<Guid>> ValidResult = new GridResult<BiddinOfferSupplier<Guid>>();

            if (FirstTime)
            {
                ValidResult = new GridResult<BiddinOfferSupplier<Guid>>();
                ValidResult.Data = new List<BiddinOfferSupplier<Guid>>();
            }
            else
            {
                ValidResult = JsonConvert.DeserializeObject<GridResult<BiddinOfferSupplier<Guid>>>(HttpContext.Session.GetString("AwardedMassiveProducts"));
                // The key is cleared right after it is read, so each stored validation result is
                // shown only once.
                HttpContext.Session.SetString("AwardedMassiveProducts", JsonConvert.SerializeObject(string.Empty));
                if (ValidResult == null)
                {
                    ValidResult = new GridResult<BiddinOfferSupplier<Guid>>();
                    ValidResult.Data = new List<BiddinOfferSupplier<Guid>>();
                }
            }

            // Casting Data to the non-generic IEnumerable selects Kendo's ToDataSourceResult
            // overload for untyped sequences.
            return Json(((System.Collections.IEnumerable)ValidResult.Data).ToDataSourceResult(request));

        }

        /// <summary>
        /// Loads the published, unfinished offers on the session user's biddings and narrows them
        /// to the given bidding. It then validates them with PreloadValidate and stores a non-null
        /// result in session for the conflicts grid to read.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> LoadProductsMassive(IFormFile files , Guid BiddingID)
        {

            var OracleUser = HttpContext.Session.GetString("OracleUser");
            var Expressions = new List<SearchBox>() {
                        new SearchBox() { Key = $"Bidding_CreatedBy", Combo = OperatorComparer.Equals, Value = OracleUser.ToString() },
                        new SearchBox() { Key = $"IsPublished", Combo = OperatorComparer.Equals, Value = true.ToString() },
                        new SearchBox() { Key = $"CurrentStep", Combo = OperatorComparer.NotEqual, Value = "FINISH" },
                          };




            SendContext sendContext = new SendContext();
            sendContext.Filter = DynamicLinqExpressions.DynamicExpression<BiddingOfferSupplier<Guid>>(Expressions);
            sendContext.IncludeProperties = new List<string>
                                                {
                                                    "Bidding",
                                                };

            var MasiveBC = (await Client.Client.BiddingClient.GridBiddingOfferSupplier(sendContext)).RecordSet.ToList();

            // Narrowing to BiddingID happens in memory, after all of the user's matching offers
            // have been fetched.
            MasiveBC = MasiveBC.Where(MBC => MBC.Bidding.ID == BiddingID && MBC.IsPublished == true).ToList();

            // The task is created cold and started explicitly, which queues PreloadValidate on the
            // current task scheduler. The await below keeps the request waiting until validation
            // ends.
            var ItsBFS = new Task<GridResult<BiddinOfferSupplier<Guid>>>(() => PreloadValidate(MasiveBC, BiddingID, sendContext));
            ItsBFS.Start();
            await ItsBFS;
            // Result is read only after the await, so the task has already completed and the read
            // does not block.
            GridResult<BiddinOfferSupplier<Guid>> ValidResult = ItsBFS.Result;
            
              if (ValidResult == null)
            {
                ValidResult = new GridResult<BiddinOfferSupplier<Guid>>();
                ValidResult.Data = new List<BiddinOfferSupplier<Guid>>();
            }
            else
            {
                // Only a non-null result is stored. A null result leaves the session value
                // unchanged, and an empty list is returned.
                HttpContext.Session.SetString("AwardedMassiveProducts", JsonConvert.SerializeObject(ValidResult));
            }

            // The response body is a bare JSON array of offers, not a DataSourceResult.
            return Json((IEnumerable<BiddinOfferSupplier<Guid>>)ValidResult.Data);


        }

        #endregion
    }
}
