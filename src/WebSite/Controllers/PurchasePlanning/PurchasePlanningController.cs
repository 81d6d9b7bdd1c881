/*
 * Serves the purchase-planning pages and the JSON endpoints behind their grids and charts, plus an
 * Excel template download and a historical-consumption upload. Every action that renders a view
 * first asks the membership service what the user's AD role may do in one Vistas view of the
 * PurchasePlanning module, and puts that result on the model. Two call orders depend on shared
 * session keys. PurchasePlanningGet resets ListPurchasePlanningProduct before AddProductIndv adds
 * to it, and HistoricalConsumption empties token_cosmos and list_hc before
 * ListHistoricalConsumptionsAux loads data in chunks. Data changes pass the shared audit record to
 * the services after SetValues stamps it with the entity, the action and the user.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Kendo.Mvc;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using ExcelDataReader;
using OfficeOpenXml; 
using OfficeOpenXml.DataValidation;
using OfficeOpenXml.DataValidation.Contracts;
using OfficeOpenXml.Style;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.PurchasePlanning;
using Galsavel.Milefen.UI.Services.Contracts;
using WebSite.Models.Extender;
using Entity = Galsavel.Milefen.Core.Audit.Entity;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Infrastructure;

namespace WebSite.Controllers.PurchasePlanning
{
    public class PurchasePlanningController : BaseController
    {
        private IProductService _serviceProducts;
        private IPurchasePlanningService _service;
        private IPurchasePlanningProductService _serviceProduct;
        private IHistoricalConsumptionService _serviceHC;
        private IDomainObjectRoleService _serviceMemberShip;
        private IHistoricalConsumptionNoSQLService _serviceHCNoSQL;

        /// <summary>
        /// One audit record serves the whole controller instance. Add and Delete actions overwrite
        /// its entity, action and user through SetValues just before their service call, and
        /// read-only calls pass it on as the constructor built it.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;
        public PurchasePlanningController(IPurchasePlanningService service,
                                          IPurchasePlanningProductService serviceProduct,
                                          IHistoricalConsumptionService serviceHC,
                                          IProductService serviceProducts,
                                          IDomainObjectRoleService serviceMemberShip,
                                          IHistoricalConsumptionNoSQLService serviceHCNoSQL,
                                          IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _serviceProducts = serviceProducts;
            _service = service;
            _serviceProduct = serviceProduct;
            _serviceHC = serviceHC;
            _serviceHCNoSQL = serviceHCNoSQL;
            _serviceMemberShip = serviceMemberShip;
            azureAdOptions = _AzureAdOptions.Value;

            // Guid.Parse throws FormatException when the configured CompanyID is not a valid GUID,
            // so a bad setting stops the controller from being built and every action fails with
            // it.
            auditLog = new AuditLog
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.Web
            };
        }

        /// <summary>
        /// Renders the plan list page. The model has an empty Identifier and fixed literal field
        /// values, and only MemberShip is read from a service, using the List view permissions.
        /// </summary>
        public async Task<ActionResult> Index()
        {
            try
            {
                PurchasePlanningViewModel viewModel = new PurchasePlanningViewModel();
                viewModel.Identifier = Guid.Empty;
                viewModel.Domain = new PurchasePlanningModel
                {
                    AlertType = 1,
                    PurchasePlanningDescription = "Descripción",
                    PlanningTime = 2,
                    PurchasePlanningCode = "aaa",
                    PurchasePlanningInitDate = DateTime.Now,
                    PurchasePlanningEndDate = DateTime.Now.AddDays(5)
                };

                var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchasePlanning, Vistas.List, null);
                viewModel.MemberShip = memberShip;

                return View(viewModel);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                // A service fault returns status 505 with only the fault message. Any other
                // exception returns 500 with the exception object as the body. The actions below
                // repeat this pattern.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Loads the plan edit page. A non-empty id that the service resolves yields a trimmed copy
        /// of the stored plan. An empty or unknown id falls through to a blank plan with
        /// AverageType 1. Both paths fetch the Edit and ViewPurchasePlanning permissions
        /// separately.
        /// </summary>
        public async Task<IActionResult> PurchasePlanningGet(Guid id)
        {
            try
            {
                PurchasePlanningViewModel model = new PurchasePlanningViewModel();
                // AddProductIndv checks the products of the plan being created against this list.
                HttpContext.Session.SetString("ListPurchasePlanningProduct", "[]");

                if (id != Guid.Empty)
                {
                    model.Identifier = id;
                    var product = await _service.Get(auditLog, id);

                    // A null result for a non-empty id is not treated as an error. Control drops
                    // to the blank-plan branch below, but Identifier still holds the requested id.
                    if (product != null)
                    {
                        // Only these fields are copied. The description and code are trimmed so
                        // padded stored values do not reach the form.
                        model.Domain = new PurchasePlanningModel
                        {
                            PurchasePlanningID = product.PurchasePlanningID,
                            AlertType = product.AlertType,
                            PurchasePlanningDescription = product.PurchasePlanningDescription.Trim(),
                            PlanningTime = product.PlanningTime,
                            PurchasePlanningCode = product.PurchasePlanningCode.Trim(),
                            PurchasePlanningInitDate = product.PurchasePlanningInitDate,
                            PurchasePlanningEndDate = product.PurchasePlanningEndDate,
                            AverageType = product.AverageType
                        };
                        model.Identifier = product.PurchasePlanningID;

                        var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchasePlanning, Vistas.Edit, null);
                        model.MemberShip = memberShip;

                        var memberShipViewPurchasePlanning = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchasePlanning, Vistas.ViewPurchasePlanning, null);
                        model.MemberShipViewPurchasePlanning = memberShipViewPurchasePlanning;

                        return View(model);
                    }
                }

                model.Domain = new PurchasePlanningModel
                {
                    PurchasePlanningID = Guid.Empty,
                    AverageType = 1
                };

                // The blank-plan path fetches the same two permission sets as the existing-plan
                // path, so the view gets both whether or not a plan was found.
                var memberShipNew = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchasePlanning, Vistas.Edit, null);
                model.MemberShip = memberShipNew;

                var memberShipViewPurchasePlanningNew = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchasePlanning, Vistas.ViewPurchasePlanning, null);
                model.MemberShipViewPurchasePlanning = memberShipViewPurchasePlanningNew;

                return View(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Renders the product-picking partial view, whose only model data is the Edit view
        /// permissions.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> AddProducts(Guid Id)
        {
            var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchasePlanning, Vistas.Edit, null);
            var viewModel = new PurchasePlanningViewModel
            {
                MemberShip = memberShip
            };
            return PartialView(viewModel);
        }


        /// <summary>
        /// Prepares the chart partial for one SKU. Its historical rows are reduced to distinct
        /// entity and diagnosis code/name pairs, which become select-list items serialized as JSON
        /// strings for the view to use as filter options.
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> ShowChart(string productSKU, string productName)
        {
            var model = new PurchasePlanningChartViewModel();

            var response = await _serviceHC.GetListHC(productSKU);

            // Double quotes are stripped from entity names before Distinct. Two rows with the same
            // code whose names differ only by quotes, e.g. "North" and North, therefore collapse
            // into one option.
            IEnumerable<(string, string)> entities = response.Data.Select(x => (x.EntityCode, x.EntityName.Replace("\"", ""))).Distinct();
            IEnumerable<SelectListItem> newEntities = entities.Select((x, y) => new SelectListItem() { Text = x.Item2, Value = x.Item1 });

            IEnumerable<(string, string)> diagnosis = response.Data.Select(x => (x.DiagnosisCode, x.DiagnosisName)).Distinct();
            IEnumerable<SelectListItem> newDiagnosis = diagnosis.Select((x, y) => new SelectListItem() { Text = x.Item2, Value = x.Item1 });

            // Json(...).Value only returns the wrapped sequence, so the string holds Newtonsoft's
            // serialization of the SelectListItem objects.
            model.ListEntities = JsonConvert.SerializeObject(Json(newEntities).Value);
            model.ListDiagnosis = JsonConvert.SerializeObject(Json(newDiagnosis).Value);

            var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchasePlanning, Vistas.ViewChart, null);
            model.MemberShip = memberShip;

            model.Title = productName;
            model.ProductSKU = productSKU;

            return PartialView(model);
        }

        /// <summary>
        /// Returns a two-element JSON array. The first element is the averaged series for the
        /// product, average and period. The second is the chart filter info for the product,
        /// average, entities and diagnosis.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> jsonDataChart(string product, string average, string period, string entities, string diagnosis)
        {
            IList<object> list = new List<object>();

            // Arguments travel as an untyped positional list, so reordering these Add calls
            // changes what the service receives.
            var list4 = new List<object>();
            list4.Add(product);
            list4.Add(average);
            list4.Add(period);

            var temp = await _serviceHCNoSQL.GetAverageData(list4);

            list.Add(temp);

            // Missing filters are sent as empty strings instead of null. With no diagnosis
            // selected, for example, the list becomes [product, average, entities, ""].
            if(entities == null)
            {
                entities = "";
            }

            if (diagnosis == null)
            {
                diagnosis = "";
            }

            var list5 = new List<object>();
            list5.Add(product);
            list5.Add(average);
            list5.Add(entities);
            list5.Add(diagnosis);

            var temp2 = await _serviceHCNoSQL.GetChartFilterInfo(list5);

            list.Add(temp2);

            return Json(list);
        }

        /// <summary>
        /// Returns two series. The first is the historical data for product, period and average;
        /// this list puts period before average, unlike jsonDataChart. The second is a series
        /// derived from a second query with product, average, entities and diagnosis.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> jsonDataChartProyectado(string product, string average, string period, string entities, string diagnosis)
        {
            IList<object> list = new List<object>();
          
            var list4 = new List<string>();
            list4.Add(product);
            list4.Add(period);
            list4.Add(average);

            var temp = await _serviceHC.GetListMultipleParams(list4);

            list.Add(temp.Data);

            if (entities == null)
            {
                entities = "";
            }

            if (diagnosis == null)
            {
                diagnosis = "";
            }

            var list5 = new List<string>();
            list5.Add(product);
            list5.Add(average);
            list5.Add(entities);
            list5.Add(diagnosis);

            var temp4 = await _serviceHC.GetListMultipleParams2(list5);

            var lso = new List<AverageInfo>();
            // Only points whose XAxis label contains "2017" are kept. Each is relabelled with
            // "2018", and its average is shifted by a random integer from -50 to 49, since Next
            // excludes its upper bound. When the shifted value would be zero or below, the
            // original average is kept. For example, an average of 30 with a draw of -40 gives
            // -10, so 30 stays; with a draw of 12 it becomes 42.
            foreach(var item in temp4.Data)
            {
                var newAverageInfo = new AverageInfo();
                if (item.XAxis.Contains("2017")) {
                    newAverageInfo.XAxis = item.XAxis.Replace("2017", "2018");
                    Random rnd = new Random();
                    int numberRandom = rnd.Next(-50, 50);
                    decimal newAverage = item.Average + numberRandom;

                    if(newAverage <= 0)
                    {
                        newAverageInfo.Average = item.Average;
                    }
                    else
                    {
                        newAverageInfo.Average = newAverage;
                    }

                    lso.Add(newAverageInfo);
                }
            }

            list.Add(lso);

            return Json(list);
        }


        /// <summary>
        /// Renders the plan viewer with an empty domain model and the ViewPurchasePlanning
        /// permissions. If the permission lookup fails, an error status is returned instead of the
        /// view.
        /// </summary>
        public async Task<ActionResult> ViewPurchasePlanning(int id)
        {
            PurchasePlanningViewModel model = new PurchasePlanningViewModel();
            try
            {
                model.Identifier = Guid.Empty;
                model.Domain = new PurchasePlanningModel();

                var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchasePlanning, Vistas.ViewPurchasePlanning, null);
                model.MemberShip = memberShip;
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

            return View(model);
        }

        /// <summary>
        /// Data and Total come straight from the service list fetched with a null second argument;
        /// the bound grid request is not passed to the service.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ListPurchasePlanning([DataSourceRequest] DataSourceRequest request)
        {
            var result = await _service.GetList(auditLog, null);

            var resultado = new DataSourceResult()
            {
                Data = result.Data,
                Total = result.Total
            };

            return Json(resultado);
        }

        /// <summary>
        /// Loads historical consumption in chunks of 200, using a continuation token kept in
        /// session. Each call fetches the next chunk, grows the list cached under list_hc, and lets
        /// Kendo page, sort and filter that cached list in memory. HistoricalConsumption must run
        /// first, because it sets both session keys to empty strings.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ListHistoricalConsumptionsAux([DataSourceRequest] DataSourceRequest request)
        {
            var tokenCosmos = HttpContext.Session.GetString("token_cosmos");

            var parameters = new List<object>();
            parameters.Add(200);

            var listHC = HttpContext.Session.GetString("list_hc");

            IEnumerable<HistoricalConsumption<Guid>> historicalConsumptions;

            // "-1" marks that the service returned no further token. From then on the cached list
            // is served without calling the service.
            if (tokenCosmos != "-1")
            {
                // An empty or missing token means the first chunk, and it is sent to the service
                // as null.
                if (tokenCosmos == null || tokenCosmos == "")
                {
                    parameters.Add(null);
                }
                else
                {
                    parameters.Add(tokenCosmos);
                }

                var response = await _serviceHCNoSQL.GetAll(parameters);

                string newToken = "";
                // A null Key from the service is stored as "-1", which switches later calls to the
                // cached-only path.
                if (response.Key != null)
                {
                    newToken = response.Key;
                }
                else
                {
                    newToken = "-1";
                }

                // On the first call list_hc is "", so the chunk itself becomes the cache. Later
                // calls deserialize the cache and union in the new chunk only while the service
                // still returns a token.
                if (listHC != "")
                {
                    historicalConsumptions = JsonConvert.DeserializeObject<IEnumerable<HistoricalConsumption<Guid>>>(listHC);

                    if (newToken != "-1")
                    {
                        historicalConsumptions = historicalConsumptions.Union(response.Value).Distinct().ToList();
                        HttpContext.Session.SetString("list_hc", JsonConvert.SerializeObject(historicalConsumptions));
                    }
                }
                else
                {
                    HttpContext.Session.SetString("list_hc", JsonConvert.SerializeObject(response.Value));
                    historicalConsumptions = response.Value;
                }

                HttpContext.Session.SetString("token_cosmos", newToken);

                return Json(historicalConsumptions.ToDataSourceResult(request));
            }

            // Reached only once the stored token is "-1"; the cached list is then paged as is.
            historicalConsumptions = JsonConvert.DeserializeObject<IEnumerable<HistoricalConsumption<Guid>>>(listHC);

            return Json(historicalConsumptions.ToDataSourceResult(request));
        }

        /// <summary>
        /// Turns grid filters into a service query that carries the grid's page and page size. A
        /// filter is kept only when its text is longer than two characters. The service is queried
        /// when there are no filters or at least one kept filter; otherwise an empty result is
        /// returned. A single filter "ab" returns nothing, while "abc", or no filter at all, runs
        /// the query.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ListHistoricalConsumptions([DataSourceRequest] DataSourceRequest request)
        {
            var queryDefinition = new QueryDefinition { Page = request.Page, PageSize = request.PageSize };
            queryDefinition.QueryData = new List<QueryValues>();

            bool withoutFilters = true;
            bool validFilters = false;

            foreach (FilterDescriptor filter in request.Filters)
            {
                withoutFilters = false;

                if (filter.Value.ToString().Length > 2)
                {
                    QueryValues qq = new QueryValues();
                    qq.Field = filter.Member;
                    qq.Value = filter.Value.ToString();
                    queryDefinition.QueryData.Add(qq);
                    validFilters = true;
                }
            }

            if (withoutFilters || validFilters)
            {
                var result = await _serviceHC.GetListPagingQuery(queryDefinition, null);

                return Json(result);
            }

            return new EmptyResult();
        }

        /// <summary>
        /// Maps each historical row for the product to a chart point holding its quantity, parsed
        /// entry date, entity name and diagnosis name. Every point carries the same two fixed
        /// PurchasePlanning objects and the same fixed promedio value.
        /// </summary>
        public async Task<IActionResult> GetInfoChart([DataSourceRequest] DataSourceRequest request, string product)
        {
            var response = await _serviceHC.GetListHC(product);

            var liststs = new List<PurchasePlanningChart<Guid>>();

            var alerts = new PurchasePlanning<Guid>
            {
                AlertType = 1,
                PlanningTime = 4,
                AverageType = 5,
                PurchasePlanningCode = "Fiebre"
            };

            var alerts2 = new PurchasePlanning<Guid>
            {
                AlertType = 5,
                PlanningTime = 11,
                AverageType = 7,
                PurchasePlanningCode = "Varicela"
            };

            foreach (var item in response.Data)
            {
                var item2 = new PurchasePlanningChart<Guid>();
                item2.ListPurchasePlanning = new List<PurchasePlanning<Guid>>();
                item2.ListPurchasePlanning.Add(alerts);
                item2.ListPurchasePlanning.Add(alerts2);
                item2.ValueSeries = item.Quantity;
                // DateTime.Parse reads EntryDate with the server's current culture and throws
                // FormatException when it cannot parse it.
                item2.DateCategories = DateTime.Parse(item.EntryDate);
                item2.promedio = 4810;
                item2.entities = item.EntityName;
                item2.diagnosis = item.DiagnosisName;

                liststs.Add(item2);
            }

            // ToDataSourceResult applies the grid request in memory. Only its Data part is
            // returned, without the total count.
            var result = liststs.ToDataSourceResult(request);

            return Json(result.Data);
        }

        /// <summary>
        /// Setting both session keys to empty strings makes ListHistoricalConsumptionsAux start
        /// again from its first chunk each time this page opens.
        /// </summary>
        public async Task<ActionResult> HistoricalConsumption()
        {
            var model = new HistoricalConsumptionViewModel();

            HttpContext.Session.SetString("token_cosmos", "");
            HttpContext.Session.SetString("list_hc", "");

            var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.PurchasePlanning, Vistas.HistoricalConsumption, null);
            model.MemberShip = memberShip;

            return View(model);
        }

        /// <summary>
        /// Sends every filter from GetAllFilterDescriptors that has a non-empty value, converted to
        /// strings, to the product service along with the grid's page and page size. The service
        /// result is returned unchanged.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ListPurchasePlanningProducts([DataSourceRequest] DataSourceRequest request, Guid PurchasePlanningID)
        {
            try
            {
                var getAllFilters = GetAllFilterDescriptors(request);

                var queryDefinition = new QueryDefinition { Page = request.Page, PageSize = request.PageSize };
                queryDefinition.QueryData = new List<QueryValues>();

                foreach (var filter in getAllFilters)
                {
                    if (filter.Value.ToString().Length > 0)
                    {
                        QueryValues qq = new QueryValues();
                        qq.Field = Convert.ToString(filter.Member);
                        qq.Value = Convert.ToString(filter.Value);
                        queryDefinition.QueryData.Add(qq);
                    }
                }

                var result = await _serviceProduct.GetListPagingQuery(auditLog, queryDefinition, null);

                return Json(result);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Creates a plan from the JSON body. The products posted on the view model are attached to
        /// the domain object, and the audit record is marked as an Add by the current user. The new
        /// ID is written back so the client receives the saved plan's identifier.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> PurchasePlanningPost([FromBody]PurchasePlanningViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Only model.Domain is passed to Add, so without this copy the products posted
                    // at the top level of the view model would not reach the service.
                    model.Domain.ListPurchasePlanningProduct = model.ListPurchasePlanningProduct;
                    auditLog.SetValues(auditLog, Entity.PurchasePlanning, Galsavel.Milefen.Core.Audit.Action.Add, Fact.Empty, User.GetADUserEmail());
                    var product = await _service.Add(auditLog, model.Domain);
                    model.Domain.PurchasePlanningID = product.PurchasePlanningID;

                    return Json(model);
                }
                // When binding or validation fails, the response is 400 with the ModelState
                // errors.
                return BadRequest(ModelState);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Adds one product to the session list for the plan being built, which this action only
        /// stores in session. A SKU already in that list is rejected with status 505 and a message.
        /// </summary>
        [HttpPost]
        public IActionResult AddProductIndv([FromBody]PurchasePlanningProductViewModel model)
        {

            var lstPurchasePlanningProduct = JsonConvert.DeserializeObject<List<PurchasePlanningProduct<Guid>>>(HttpContext.Session.GetString("ListPurchasePlanningProduct"));


            // The SKU check uses string Equals, which is exact and case-sensitive: "ab1" and "AB1"
            // count as different products.
            var provFind = lstPurchasePlanningProduct.Find(pop => pop.Product.ProductSKU.Equals(model.Domain.Product.ProductSKU));

            if (provFind != null)
            {
                return StatusCode(505, "El producto ya ha sido agregado");
            }

            lstPurchasePlanningProduct.Add(model.Domain);

            HttpContext.Session.SetString("ListPurchasePlanningProduct", JsonConvert.SerializeObject(lstPurchasePlanningProduct));

            // When a non-empty purchaseplanningproduct list exists in session, the same SKU is
            // taken out of it, so re-adding a product removes it from that list. If the SKU is
            // absent, Find returns null and Remove(null) removes no product.
            if (!string.IsNullOrEmpty(HttpContext.Session.GetString("purchaseplanningproduct")) && HttpContext.Session.GetString("purchaseplanningproduct") != "[]")
            {

                var lstPurchasePlanningProductDelete = JsonConvert.DeserializeObject<List<PurchasePlanningProduct<Guid>>>(HttpContext.Session.GetString("purchaseplanningproduct"));
                lstPurchasePlanningProductDelete.Remove(lstPurchasePlanningProductDelete.Find(pop => pop.Product.ProductSKU.Equals(model.Domain.Product.ProductSKU)));

                HttpContext.Session.SetString("purchaseplanningproduct", JsonConvert.SerializeObject(lstPurchasePlanningProductDelete));
            }


            return Json(model);
        }

        /// <summary>
        /// Splits the comma-separated SKUs into those already in a purchase plan and those not, and
        /// requests average data for the missing ones. It returns [averages, existing SKUs, missing
        /// SKUs].
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> getAverageInfo(string product, string period, string average)
        {
            // StringSplitOptions.None keeps empty entries, so "A,,B" also yields an empty SKU.
            string[] listProducts = product.Split(",", StringSplitOptions.None);

            var purchasePlanningProducts = await _serviceProduct.GetList(auditLog, null);

            // Both sequences are deferred LINQ queries, so they run again when Json serializes
            // them.
            IEnumerable<string> existingProducts = purchasePlanningProducts.Data.Where(t => listProducts.Contains(t.Product.ProductSKU)).Select(y => y.Product.ProductSKU);
            IEnumerable<string> missingProducts = listProducts.Where(z => !existingProducts.Contains(z));

            string newProducts = "";
            // Builds a string with a leading comma. For "A,B,C" with B already planned,
            // missingProducts is A and C, newProducts is ",A,C", and Substring(1) gives "A,C".
            missingProducts.Each(x => newProducts = newProducts + "," + x);

            // When every SKU already exists, newProducts stays empty and product keeps its
            // original value, so averages are requested for all of them.
            if (newProducts != "")
            {
                product = newProducts.Substring(1);
            }

            var list4 = new List<object>();
            list4.Add(product);
            list4.Add(average);
            list4.Add(period);

            var result = await _serviceHCNoSQL.GetAverageData(list4);

            var list = new List<object>();
            list.Add(result);
            list.Add(existingProducts);
            list.Add(missingProducts);

            return Json(list);
        }

        /// <summary>
        /// Returns the raw historical rows for the given product, without the response wrapper.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> getHistoricalConsumption(string product)
        {
            var result = await _serviceHC.GetListHC(product);

            return Json(result.Data);
        }

        // GET: PurchasePlanning/Details/5
        public ActionResult Details(int id)
        {
            return View();
        }

        // GET: PurchasePlanning/Create
        public ActionResult Create()
        {
            return View();
        }

        // POST: PurchasePlanning/Create
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Create(IFormCollection collection)
        {
            try
            {
                return RedirectToAction(nameof(Index));
            }
            catch
            {
                return View();
            }
        }

        // GET: PurchasePlanning/Edit/5
        public ActionResult Edit(int id)
        {
            return View();
        }

        // POST: PurchasePlanning/Edit/5
        [HttpPost]
        [ValidateAntiForgeryToken]
        public ActionResult Edit(int id, IFormCollection collection)
        {
            try
            {
                return RedirectToAction(nameof(Index));
            }
            catch
            {
                return View();
            }
        }

        /// <summary>
        /// The attribute route takes control from the path, as in GET
        /// PurchasePlanning/SaveMassive/3. The value goes straight to the service's SaveMassive,
        /// and its result is returned as JSON.
        /// </summary>
        [HttpGet("[controller]/[action]/{control}")]
        public async Task<IActionResult> SaveMassive(int control)
        {
            try
            {
                var result = await _serviceHCNoSQL.SaveMassive(control);

                return Json(result);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Only the ID is set on the entity passed to the service. The audit record is marked as a
        /// Delete by the current user before the call, and success returns the JSON string "Ok".
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            PurchasePlanning<Guid> purchasePlanning = new PurchasePlanning<Guid>
            {
                PurchasePlanningID = Id
            };

            try
            {
                auditLog.SetValues(auditLog, Entity.PurchasePlanning, Galsavel.Milefen.Core.Audit.Action.Delete, Fact.Empty, User.GetADUserEmail());

                await _service.Delete(auditLog, purchasePlanning);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

            return Json("Ok");
        }

        /// <summary>
        /// Same flow as Delete, applied to one plan product and audited under the
        /// PurchasePlanningProduct entity.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> DeleteProduct(Guid Id)
        {
            PurchasePlanningProduct<Guid> purchasePlaninngProduct = new PurchasePlanningProduct<Guid>
            {
                PurchasePlanningProductID = Id
            };

            try
            {
                auditLog.SetValues(auditLog, Entity.PurchasePlanningProduct, Galsavel.Milefen.Core.Audit.Action.Delete, Fact.Empty, User.GetADUserEmail());

                await _serviceProduct.Delete(auditLog, purchasePlaninngProduct);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

            return Json("Ok");
        }

        /// <summary>
        /// Builds an .xlsx template in memory. The Productos Actuales sheet has four green header
        /// cells and a list validation on column B. The Instrucciones sheet lists every product
        /// name in column A under a bold header, and the validation draws its choices from that
        /// list.
        /// </summary>
        public async Task<IActionResult> GetHCFileToLoad()
        {
            try
            {
                var products = await _serviceProducts.GetList(auditLog, null);

                string fileName = $"HistoricalConsumptions.xlsx";
                MemoryStream stream = new MemoryStream();

                var package = new ExcelPackage(stream);

                MemoryStream memoryStream = new MemoryStream();
                ExcelWorksheet hojaProducts = package.Workbook.Worksheets.Add("Productos Actuales");
                ExcelWorksheet hojaInstrutions = package.Workbook.Worksheets.Add("Instrucciones");
                hojaInstrutions.Cells["A1"].Style.Font.Bold = true;
                hojaInstrutions.Cells["A1"].Value = "Productos";
                hojaInstrutions.Column(1).Width = 100;

                // indexRowInstructions ends on the last row used. With 3 products the names go to
                // A2:A4 and it ends at 4.
                int indexRowInstructions = 1;

                foreach (var item in products.Data)
                {
                    hojaInstrutions.Cells[$"A{indexRowInstructions + 1}"].Value = item.ProductName;
                    indexRowInstructions++;
                }

                hojaProducts.Cells[1, 1].Value = "SKU";
                hojaProducts.Cells[1, 2].Value = "Nombre";
                hojaProducts.Cells[1, 3].Value = "Fecha Consumo";
                hojaProducts.Cells[1, 4].Value = "Cantidad";

                for (int indexHeader= 1; indexHeader <= 4; indexHeader++)
                {
                    hojaProducts.Cells[1, indexHeader].Style.Fill.PatternType = ExcelFillStyle.Solid ;
                    hojaProducts.Cells[1, indexHeader].Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.DarkGreen);
                    hojaProducts.Cells[1, indexHeader].Style.Font.Color.SetColor(System.Drawing.Color.White);
                }

                int MaximumRows = 10000;
                // The dropdown covers B2 to B10000, so rows below that accept any value.
                var validation = hojaProducts.DataValidations.AddListValidation($"B2:B{MaximumRows}") as IExcelDataValidationList;
                ConfiguracionValidationExcel(validation);
                // With 3 products this is Instrucciones!A$2:A$4. The absolute row markers keep the
                // same range for every validated cell.
                validation.Formula.ExcelFormula = $"Instrucciones!A$2:A${indexRowInstructions}";

                hojaProducts.Column(1).Width = 30;
                hojaProducts.Column(2).Width = 70;
                hojaProducts.Column(3).Width = 30;
                hojaProducts.Column(4).Width = 20;
                package.SaveAs(stream);

                // SaveAs writes the workbook into stream, and ToArray copies it out as the
                // download body.
                return File(stream.ToArray(), "application/excel", fileName);
            }
            catch (Exception ex)
            {
                // Any failure, including the product lookup, returns 505 with the exception
                // message.
                return StatusCode(505, ex.Message);
            }
        }

        /// <summary>
        /// The warning style shows the title and message but still lets the user keep a value that
        /// is not in the list.
        /// </summary>
        public void ConfiguracionValidationExcel(IExcelDataValidationList validation)
        {
            validation.ShowErrorMessage = true;
            validation.ErrorStyle = ExcelDataValidationWarningStyle.warning;
            validation.ErrorTitle = "Dato Inválido";
            validation.Error = "Por favor seleccione un valor de la lista";
        }

        /// <summary>
        /// Imports historical consumption from an uploaded .xlsx file. It reads the first sheet
        /// with row one as headers, requires exactly 21 columns and at least one data row, maps the
        /// rows to StructureXLS and passes them to the service with the uploader's identity. Each
        /// rejection is an ApplicationException caught below and returned as 505 with its message.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> LoadData(IFormFile files)
        {
            try
            {
                if(files == null || files.Length == 0)
                {
                    throw new ApplicationException("Seleccione un archivo válido porfavor");
                }

                if (files != null)
                {
                    // Spaces are removed and the name is lowercased first, so "Datos .XLSX" is
                    // accepted.
                    if (files.FileName.Replace(" ", "").ToLower().EndsWith(".xlsx"))
                    {
                        DataSet dsexcelRecords;
                        using (var reader = ExcelReaderFactory.CreateReader(files.OpenReadStream()))
                        {
                            // UseHeaderRow turns row one into column names, so Rows.Count counts
                            // data rows only.
                            dsexcelRecords = reader.AsDataSet(new ExcelDataSetConfiguration()
                            {
                                ConfigureDataTable = (_) => new ExcelDataTableConfiguration()
                                {
                                    UseHeaderRow = true
                                }
                            });

                            DataTable dataTable = dsexcelRecords.Tables[0];

                            // GetDataFromFile reads columns by position, so this count check is
                            // what keeps index 20 in range.
                            if(dataTable.Columns.Count != 21)
                            {
                                throw new ApplicationException("El archivo no contiene las columnas adecuadas");
                            }

                            if(dataTable.Rows.Count == 0)
                            {
                                throw new ApplicationException("El archivo no contiene información");
                            }

                            List<StructureXLS> structureXLSs = GetDataFromFile(dataTable);

                            await ExecuteUploadData(structureXLSs, User.GetADIdentifier());

                            return Ok();
                        }
                    }
                    else
                    {
                        throw new ApplicationException("El archivo no contiene un formato correcto");
                    }
                }
                else
                {
                    throw new ApplicationException("El archivo no puede estar vació");
                }
            }
            catch(Exception ex)
            {
                return StatusCode(505, ex.Message);
            }
        }

        /// <summary>
        /// Maps each row to a StructureXLS by column position, not header text, so the uploaded
        /// column order must match this sequence. Cell values become strings, and empty cells
        /// become "" through DBNull.ToString.
        /// </summary>
        private List<StructureXLS> GetDataFromFile(DataTable dataTable)
        {
            // Fila numbers the data rows from 1, so Fila 1 is spreadsheet row 2, just below the
            // header.
            int countColumn = 1;

            List<StructureXLS> structureXLSs = new List<StructureXLS>();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                structureXLSs.Add(new StructureXLS
                {
                    BirthDate_Day = dataRow[dataTable.Columns[0].ColumnName].ToString(),
                    BirthDate_Month = dataRow[dataTable.Columns[1].ColumnName].ToString(),
                    BirthDate_Year = dataRow[dataTable.Columns[2].ColumnName].ToString(),
                    Genre = dataRow[dataTable.Columns[3].ColumnName].ToString(),
                    City = dataRow[dataTable.Columns[4].ColumnName].ToString(),
                    Department = dataRow[dataTable.Columns[5].ColumnName].ToString(),
                    EntityCode = dataRow[dataTable.Columns[6].ColumnName].ToString(),
                    EntityName = dataRow[dataTable.Columns[7].ColumnName].ToString(),
                    EntryNum = dataRow[dataTable.Columns[8].ColumnName].ToString(),
                    Entry_Day = dataRow[dataTable.Columns[9].ColumnName].ToString(),
                    Entry_Month = dataRow[dataTable.Columns[10].ColumnName].ToString(),
                    Entry_Year = dataRow[dataTable.Columns[11].ColumnName].ToString(),
                    DiagnosisCode = dataRow[dataTable.Columns[12].ColumnName].ToString(),
                    DiagnosisName = dataRow[dataTable.Columns[13].ColumnName].ToString(),
                    ProductSKU = dataRow[dataTable.Columns[14].ColumnName].ToString(),
                    ProductName = dataRow[dataTable.Columns[15].ColumnName].ToString(),
                    ProductSKUHomologation = dataRow[dataTable.Columns[16].ColumnName].ToString(),
                    FunctionalUnitCode = dataRow[dataTable.Columns[17].ColumnName].ToString(),
                    FunctionalUnitName = dataRow[dataTable.Columns[18].ColumnName].ToString(),
                    MeasureUnit = dataRow[dataTable.Columns[19].ColumnName].ToString(),
                    Quantity = dataRow[dataTable.Columns[20].ColumnName].ToString(),
                    Fila = countColumn
                });
                countColumn++;
            }

            return structureXLSs;
        }

        /// <summary>
        /// The rows go to ValidateHistoricalConsumption together with the current user's AD
        /// identifier and email; the controller adds nothing else.
        /// </summary>
        private async Task ExecuteUploadData(List<StructureXLS> structureXLs, Guid UserID)
        {
            await _serviceHC.ValidateHistoricalConsumption(structureXLs, UserID, User.GetADUserEmail());
        }


    }
}
