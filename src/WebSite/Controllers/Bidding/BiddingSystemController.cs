/*
 * Serves the bidding pages' product and supplier grids by handing each request to a named view
 * component, and provides helpers for moving bidding products in and out of the system. An
 * uploaded Excel workbook is read into a list of BiddingProduct rows by GetDataFromFileBidding.
 * GetGuidFromName turns a manufacturer name into its id. GetXMLBiddingProduct serializes products
 * into one XML list element. The constructor stores the injected services, creates the grid and
 * file helpers itself, and prepares an audit log stamped with the configured company id.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.Core.Domain.Bidding;
using WebSite.Models.Extender;
using Microsoft.AspNetCore.Http;
using System.Globalization;
using ExcelDataReader;
using System.Data;
using System.Xml.Linq;
using Galsavel.Milefen.UI.WebAdmin.Models.Extender;
using Galsavel.Milefen.Core;
using Microsoft.AspNetCore.Authentication;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.FileManager;
using Microsoft.Extensions.Options;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure.Extensions;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        /// <summary>
        /// Set to a new empty list in the constructor, so it starts empty on every controller
        /// instance.
        /// </summary>
        List<BiddingProduct<Guid>> _listproducts;
        private readonly IBiddingProductService _service;
        private readonly IBiddingService _serviceBidding;
        private readonly ISupplierService _supplierService;
        private readonly IBiddingSupplierService _BiddingsupplierService;
        private readonly IBiddingCategoryService _BiddingCategoryService;
        private readonly IBiddingPodiumCriteriaService _BiddingPodiumCriteriaService;
        private readonly IBiddingWorkDataService _BiddingWorkDataService;
        private readonly ICategoryService _CategoryService;
        private readonly IPodiumCriteriaService _PodiumCriteriaService;
        private readonly IPodiumCriteriaTemplateService _PodiumCriteriaTemplateService;
        private readonly IBiddinOfferSupplierService _BiddingOfferSupplier;
        private readonly ICustomerService _CustomerService;
        private readonly IBiddingCustomerService _BiddingCustomerService;
        private readonly ICompanyServices _CompanyService;
        private readonly IProductService _ProductService;
        private readonly IContractService _ContractService;
        private readonly IBiddingStatusService _BiddingStatusService;
        private readonly IProductQualityService _ProductQualityService;
        private readonly IAwardedOptionService _AwardedOptionService;
        private readonly IFeatureConfigurationCompanyService _ConfigurationTableService;
        private readonly IConcurrenceService _ConcurrenceService;
        private readonly IDomainObjectRoleService _serviceMemberShip;
        private readonly IDocumentTypeService _ServiceDocumentType;
        private readonly ITemplatePodiumCriteriaTemplateService _serviceTemplatePodiumCriteriaTemplate;
        private readonly IProductSupplierProductService _ProductSupplierProductService;
        private readonly ICompanySupplierService _companySupplierService;
        private readonly GridInfraestructure _GridInfraestructure;
        private readonly IManufacturerService _ManufacturerService;
        /// <summary>
        /// Built once in the constructor with the configured company id and App.Web, and shared by
        /// everything this instance logs.
        /// </summary>
        private AuditLog auditLog;
        private readonly GeneralFunctions generalFunctions;
        private readonly AzureAdOptions azureAdOptions;
        /// <summary>
        /// Initialized at declaration, so it is never null even though the constructor does not
        /// touch it.
        /// </summary>
        GridResult<BiddingProduct<Guid>> dataresultbp = new GridResult<BiddingProduct<Guid>>();

        /// <summary>
        /// Every service comes from dependency injection except GridInfraestructure and
        /// GeneralFunctions, which are created here; GeneralFunctions receives the injected file
        /// manager.
        /// </summary>
        public BiddingSystemController(IBiddingProductService service,
                                      IBiddingService serviceBidding, 
                                      ISupplierService serviceSupplier,
                                      IBiddingSupplierService ServiceBiddingsupplier,
                                      IBiddingCategoryService ServiceBiddingCategory,
                                      IBiddingWorkDataService ServiceBiddingWorkData,                                       
                                      ICategoryService ServiceCategory,
                                      ICustomerService ServiceCustomer,
                                      IBiddinOfferSupplierService ServiceBiddingOfferSupplier,
                                      IBiddingCustomerService ServiceBiddingCustomer,
                                      ICompanyServices ServiceCompany,
                                      IProductService ServiceProduct,
                                      IContractService ServiceContract,
                                      IBiddingStatusService ServiceBiddingStatus,
                                      IProductQualityService ServiceProductQuality,
                                      IAwardedOptionService ServiceAwardedOption,
                                      IFeatureConfigurationCompanyService ConfigurationTableService,
                                      IDomainObjectRoleService serviceMemberShip,
                                      IConcurrenceService serviceConcurrence,
                                      IDocumentTypeService serviceDocumentType,
                                      IPodiumCriteriaService ServicePodiumCriteria,
                                      IBiddingPodiumCriteriaService ServiceBiddingPodiumCriteria,
                                      IPodiumCriteriaTemplateService ServicePodiumCriteriaTemplate,
                                      ITemplatePodiumCriteriaTemplateService serviceTemplatePodiumCriteriaTemplate,
                                      IProductSupplierProductService ProductSupplierProductService,
                                      IFileManager fileManager,
                                      IOptions<AzureAdOptions> _AzureAdOptions,
                                      ICompanySupplierService companySupplierService,
                                      IManufacturerService ManufacturerService)
        {
            _service = service;
            _serviceBidding = serviceBidding;
            _supplierService = serviceSupplier;
            _BiddingsupplierService = ServiceBiddingsupplier;
            _BiddingCategoryService = ServiceBiddingCategory;
            _BiddingWorkDataService = ServiceBiddingWorkData;            
            _CategoryService = ServiceCategory;
            _CustomerService = ServiceCustomer;
            _BiddingOfferSupplier = ServiceBiddingOfferSupplier;
            _BiddingCustomerService = ServiceBiddingCustomer;
            _CompanyService = ServiceCompany;
            _ProductService = ServiceProduct;
            _ContractService = ServiceContract;
            _BiddingStatusService = ServiceBiddingStatus;
            _ProductQualityService = ServiceProductQuality;
            _AwardedOptionService = ServiceAwardedOption;
            _listproducts = new List<BiddingProduct<Guid>>();
            _ConfigurationTableService = ConfigurationTableService;
            _ConcurrenceService = serviceConcurrence;
            _serviceMemberShip = serviceMemberShip;
            _ServiceDocumentType = serviceDocumentType;
            _PodiumCriteriaService = ServicePodiumCriteria;
            _BiddingPodiumCriteriaService = ServiceBiddingPodiumCriteria;
            _PodiumCriteriaTemplateService = ServicePodiumCriteriaTemplate;
            _ProductSupplierProductService = ProductSupplierProductService;
            _serviceTemplatePodiumCriteriaTemplate = serviceTemplatePodiumCriteriaTemplate;
            _GridInfraestructure = new GridInfraestructure();
            generalFunctions = new GeneralFunctions(fileManager);
            // Reads the bound AzureAdOptions configuration once; later changes to that
            // configuration are not seen by this instance.
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if CompanyID is missing or not a GUID, so a bad setting makes
            // every request routed to this controller fail at construction.
            auditLog = new AuditLog()
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.Web,
            };
            _companySupplierService = companySupplierService;
            _ManufacturerService = ManufacturerService;
        }

        #region Crear Productos
        /// <summary>
        /// Method that return the data by Grid between  the modification 
        /// </summary>
        /// <param name="Id">the id receive by request</param>
        /// <param name="Visible">Permit execute the action for selection multiple or single</param>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> IndexProducts(Guid Id, bool Visible)
        {

            // Only the id is passed to the Contracts component, but the route still needs both the
            // Id and the Visible segments to match.
            return ViewComponent("Contracts", new { id = Id });

        }

        /// <summary>
        /// Get All Products on bidding
        /// </summary>
        public async Task<IActionResult> GridProducts()
        {
            // No arguments are passed, so the component gets no bidding id from this action.
            return ViewComponent("ContractProduct");
        }
        /// <summary>
        /// Get All Products on bidding
        /// </summary>
        public async Task<IActionResult> GridProductsEdit()
        {
            // Same as GridProducts but for the edit variant of the grid; nothing is passed to the
            // component.
            return ViewComponent("ContractProductEdit");
        }
        /// <summary>
        /// Method that return the data by Grid
        /// </summary>
        /// <param name="Id">the id receive by request</param>
        /// <param name="Visible">Permit execute the action for selection multiple or single</param>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> GridProductsPrincipal(Guid Id, bool Visible)
        {

            // Visible reaches the component as selected, choosing multiple or single selection in
            // the grid.
            return ViewComponent("ContractProductPrincipal", new { id = Id, selected = Visible });

        }
        


        /// <summary>
        /// Method that return the data by Grid
        /// </summary>
        /// <param name="Id">the id receive by request</param>
        /// <param name="Visible">Permit execute the action for selection multiple or single</param>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> GridProductsinoferta(Guid Id, bool Visible)
        {

            // Forwards the id and the selection mode the same way as GridProductsPrincipal, to the
            // component for products without an offer.
            return ViewComponent("ContractProductsinOferta", new { id = Id, selected = Visible });

        }
        #endregion

        #region grid suppliers
        /// <summary>
        /// With no route template, Id is bound from the posted form or the query string; if it is
        /// absent it binds as Guid.Empty.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> GridSupplier(Guid Id)
        {
            return ViewComponent("BidderSingle", new { id = Id });
        }
        #endregion

        #region assistants
        /// <summary>
        /// Returns Guid.Empty when the name is null or when no manufacturer name matches exactly
        /// with a case-sensitive comparison; if several match, the first one in list order wins.
        /// </summary>
        public Guid GetGuidFromName(String name)
        {
            var proveedorid = new Guid();
            if (name != null)
            {
                // Loads the whole manufacturer list into memory on every call, so calling this
                // once per imported row repeats the full load each time.
                var l = _ManufacturerService.ManufacturerList.ToList();
                var proveedor = l.Where(x => x.ManufacturerName == name).ToList().FirstOrDefault();
                if (proveedor != null)
                {
                    proveedorid = proveedor.ManufacturerID;
                }
            }

            return proveedorid;
        }

        /// <summary>
        /// Turns the first worksheet of an uploaded workbook into BiddingProduct objects, one per
        /// non-blank row; any cell that fails to parse throws and stops the whole import, so a
        /// caller gets either every row or an exception.
        /// </summary>
        public async Task<List<BiddingProduct<Guid>>> GetDataFromFileBidding(IFormFile file)
        {
            Byte[] arrFile = file.Data();
            IExcelDataReader reader = null;
            Stream FileStream = new MemoryStream(arrFile);

            // CreateOpenXmlReader expects an OpenXML (.xlsx) workbook; an older binary .xls file
            // is not read by this reader.
            reader = ExcelReaderFactory.CreateOpenXmlReader(FileStream);


            DataTable dtproducts = new DataTable();
            BiddingProduct<Guid> rowproduct = new BiddingProduct<Guid>();
            List<BiddingProduct<Guid>> products = new List<BiddingProduct<Guid>>();

            // UseHeaderRow makes the first sheet row the column names, so data starts at sheet row
            // 2. Every column indexed below by name must exist in that header, or the DataRow
            // indexer throws.
            dtproducts = reader.AsDataSet(new ExcelDataSetConfiguration
            {
                ConfigureDataTable = _ => new ExcelDataTableConfiguration { UseHeaderRow = true }
            }).Tables[0];

            #region VALIDATION

            // Drops rows whose eight listed columns are all blank; BiddingID and SupplierID are
            // not checked here. After RemoveAt the next row shifts into index i, so i is stepped
            // back: with blank row 1 of rows 0 to 3, i returns to 0 and then checks the former row
            // 2.
            for (int i = 0; i < dtproducts.Rows.Count; i++)
            {
                // Empty cells come back as DBNull, and DBNull.ToString() gives an empty string, so
                // they count as blank here.
                if (dtproducts.Rows[i]["BiddingProductID"].ToString() == "" && dtproducts.Rows[i]["ProductSKU"].ToString() == "" && dtproducts.Rows[i]["ManufacturerName"].ToString() == "" && dtproducts.Rows[i]["ManufacturerRequired"].ToString() == "" && dtproducts.Rows[i]["BiddingProductQuantity"].ToString() == "" && dtproducts.Rows[i]["BiddingProductComment"].ToString() == "" && dtproducts.Rows[i]["BiddingProductDeliveryDate"].ToString() == "" && dtproducts.Rows[i]["BiddingProductPrice"].ToString() == "")
                {
                    dtproducts.Rows.RemoveAt(i);
                    i--;

                }
            }

            #endregion

            // Every row left after the cleanup becomes one product, so BiddingID, SupplierID,
            // price, quantity and ManufacturerRequired must be filled on each of them or parsing
            // throws.
            for (int i = 0; i < dtproducts.Rows.Count; i++)
            {


                // A filled BiddingProductID marks a row for an existing product; a blank one
                // creates a new product with Guid.Empty as its id.
                if (dtproducts.Rows[i]["BiddingProductID"].ToString() != "")
                {

                    // The price is parsed with the server's current culture, then reformatted with
                    // the invariant culture for the XML string. For example, 1234.5 becomes
                    // "1,234.50", while the numeric value is kept in BiddingProductVSPrice.
                    var number = double.Parse(dtproducts.Rows[i]["BiddingProductPrice"].ToString());
                    var valor = number.ToString("#,##0.00", CultureInfo.InvariantCulture);

                    // RowID is the index after blank rows were removed plus 2 for the header and
                    // 1-based numbering. The first data row gets 2, which matches the sheet row
                    // only if no blank rows were removed above it. ManufacturerRequired goes
                    // through bool.Parse and accepts only true or false text, the quantity must be
                    // an integer, and the delivery date stays a raw string.
                    rowproduct = new BiddingProduct<Guid>()
                    {
                        RowID = i + 2,
                        BiddingProductID = Guid.Parse(dtproducts.Rows[i]["BiddingProductID"].ToString()),
                        ProductSKU = dtproducts.Rows[i]["ProductSKU"].ToString(),
                        BiddingID = Guid.Parse(dtproducts.Rows[i]["BiddingID"].ToString()),
                        ManufacturerIDname = dtproducts.Rows[i]["ManufacturerName"].ToString(),
                        ManufacturerRequired = bool.Parse(dtproducts.Rows[i]["ManufacturerRequired"].ToString()),
                        PriceXml = valor,

                        BiddingProductVSPrice = number,
                        BiddingProductQuantity = Int32.Parse(dtproducts.Rows[i]["BiddingProductQuantity"].ToString()),
                        BiddingProductComment = dtproducts.Rows[i]["BiddingProductComment"].ToString(),
                        BiddingProductDeliveryDateStr = dtproducts.Rows[i]["BiddingProductDeliveryDate"].ToString(),
                        SupplierID = Guid.Parse(dtproducts.Rows[i]["SupplierID"].ToString())
                    };
                }
                else
                {
                    // Same price handling as the branch above; a blank price throws here as well.
                    var number = double.Parse(dtproducts.Rows[i]["BiddingProductPrice"].ToString());
                    var valor = number.ToString("#,##0.00", CultureInfo.InvariantCulture);

                    // The only difference from the other branch is BiddingProductID set to
                    // Guid.Empty; BiddingID and SupplierID are still required.
                    rowproduct = new BiddingProduct<Guid>()
                    {
                        RowID = i + 2,
                        BiddingProductID = Guid.Empty,
                        ProductSKU = dtproducts.Rows[i]["ProductSKU"].ToString(),
                        BiddingID = Guid.Parse(dtproducts.Rows[i]["BiddingID"].ToString()),
                        ManufacturerIDname = dtproducts.Rows[i]["ManufacturerName"].ToString(),
                        ManufacturerRequired = bool.Parse(dtproducts.Rows[i]["ManufacturerRequired"].ToString()),
                        PriceXml = valor,

                        BiddingProductVSPrice = number,
                        BiddingProductQuantity = Int32.Parse(dtproducts.Rows[i]["BiddingProductQuantity"].ToString()),
                        BiddingProductComment = dtproducts.Rows[i]["BiddingProductComment"].ToString(),
                        BiddingProductDeliveryDateStr = dtproducts.Rows[i]["BiddingProductDeliveryDate"].ToString(),
                        SupplierID = Guid.Parse(dtproducts.Rows[i]["SupplierID"].ToString())
                    };
                }

                // rowproduct is given a new object on each pass, so every list entry is a separate
                // instance; the one created before the loop is never added.
                products.Add(rowproduct);

            }

            return products;
        }

        /// <summary>
        /// Wraps one BiddingProduct element per item inside a single BiddingProductList element and
        /// returns it as a one-element list; an empty input still yields an empty
        /// BiddingProductList. Each item needs its Bidding and Product set, because BiddingID and
        /// ProductSKU are read through those objects, not from the item's own fields.
        /// </summary>
        public List<XElement> GetXMLBiddingProduct(List<BiddingProduct<Guid>> List)
        {
            var arrWorkOrderAssets = new List<XElement>();

            var myArray = List.ToArray();

            // Taken once before the loop, so the loop runs over the items as they were when the
            // array was built.
            int count = myArray.Count();

            List<XElement> assetlist = new List<XElement>();
            for (int i = 0; i < count; i++)
            {
                // ElementAt on an array reads by index, one item per pass.
                BiddingProduct<Guid> mtx = myArray.ElementAt(i);

                // XAttribute writes Guids in their standard text form, booleans as lowercase true
                // or false, and dates in XML schema format. The Token attribute carries the item's
                // Identifier.
                List<XAttribute> atributes = new List<XAttribute>
                {
                    new XAttribute("BiddingProductID", mtx.BiddingProductID),
                    new XAttribute("BiddingID",mtx.Bidding.BiddingID),
                    new XAttribute("ProductSKU",mtx.Product.ProductSKU),
                    new XAttribute("BiddingProductQuantity",mtx.BiddingProductQuantity),
                    new XAttribute("BiddingProductComment",mtx.BiddingProductComment ?? string.Empty), // a posted empty comment binds as null
                    new XAttribute("BiddingProductDeliveryDate",mtx.BiddingProductDeliveryDate),
                    new XAttribute("ManufacturerID", mtx.ManufacturerID),
                    new XAttribute("ManufacturerRequired", mtx.ManufacturerRequired),
                    new XAttribute("Token", mtx.Identifier),
                };
                XElement brands = new XElement("BiddingProduct", atributes);
                assetlist.Add(brands);
            }
            // The root element gets its items in input order, so the XML keeps the same order as
            // the list passed in.
            var x = new XElement("BiddingProductList", assetlist);
            // Only the single root element is added, so callers read the whole product set from
            // index 0.
            arrWorkOrderAssets.Add(x);

            return arrWorkOrderAssets;
        }
        #endregion
    }
}
