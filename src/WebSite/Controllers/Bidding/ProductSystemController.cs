/*
 * Serves the product screens of the bidding module. It renders partial views that depend on the
 * user's role membership, saves single products posted from a form, lists products for Kendo
 * grids, and accepts Excel uploads that are stored as blobs and passed to the product service. One
 * AuditLog object, created with the company id from configuration, is refilled through SetValues
 * before the service calls that log an action. Session state links requests: the Excel and update
 * views store a fresh Token that the file readers stamp on each parsed row, and the product detail
 * view stores the model that DrawVariables reloads. Most actions return status 505 for service
 * fault exceptions and 500 for other exceptions.
 */
using ExcelDataReader;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.FileManager;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Kendo.Mvc.UI;
using System.Collections.Generic;
using Kendo.Mvc.Extensions;
using WebSite.Models.Extender;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authentication;
using Galsavel.Milefen.Core.Domain.Feature;

namespace WebSite.Controllers.Bidding
{
    public class ProductSystemController : BaseController
    {
        #region VARIABLES

        private readonly IProductService _service;
        private readonly IProductTypeService _serviceProductType;
        private readonly IPackageUnitService _servicePackageUnit;
        private readonly ITypeSaleTaxService _serviceTypeSaleTax;
        private readonly IManufacturerService _serviceManufacturer;
        private readonly ICategoryService _serviceCategory;
        private readonly IDomainObjectRoleService _serviceMemberShip;
        private readonly GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Shared audit context for every service call made by this controller instance. Each
        /// logging action overwrites its entity, action, fact and user through SetValues, so the
        /// values in place at a service call are the ones from the last SetValues.
        /// </summary>
        private readonly AuditLog auditLog;
        private readonly ICountryCategoryVariableService _countryCategoryVariableService;
        private readonly GeneralFunctions generalFunctions;
        private readonly IFeatureConfigurationCompanyService _ConfigurationTableService;
        private readonly IProductSupplierProductService _ProductSupplierProductService;
        private readonly AzureAdOptions azureAdOptions;

        #endregion

        #region BUILDER

        /// <summary>
        /// Takes the services through dependency injection and builds its helpers here instead.
        /// GeneralFunctions wraps the injected file manager and is used for upload validation and
        /// blob storage.
        /// </summary>
        public ProductSystemController(IProductService service, IProductTypeService serviceProductType, IPackageUnitService servicePackageUnit,
             ITypeSaleTaxService serviceTypeSaleTax, IManufacturerService serviceManufacturer, ICategoryService serviceCategory, IDomainObjectRoleService serviceMemberShip, ICountryCategoryVariableService countryCategoryVariableService
            , IFileManager fileManager, IOptions<AzureAdOptions> _AzureAdOptions, IFeatureConfigurationCompanyService ConfigurationTableService, IProductSupplierProductService ProductSupplierProductService)
        {
            _service = service;
            _serviceCategory = serviceCategory;
            _serviceManufacturer = serviceManufacturer;
            _servicePackageUnit = servicePackageUnit;
            _serviceProductType = serviceProductType;
            _serviceTypeSaleTax = serviceTypeSaleTax;
            _serviceMemberShip = serviceMemberShip;
            _countryCategoryVariableService = countryCategoryVariableService;
            // The file manager is used only through this helper, which validates uploaded files
            // and writes them to blob storage.
            this.generalFunctions = new GeneralFunctions(fileManager);
            this.azureAdOptions = _AzureAdOptions.Value;
            this._GridInfraestructure = new GridInfraestructure();
            // The audit company comes from the Azure AD options, and Guid.Parse throws if that
            // setting is not a valid GUID. Such a failure happens while the controller is being
            // built, before any action runs.
            auditLog = new AuditLog
            {
                // Asignarle ID de la compañia logueada. 
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = Galsavel.Milefen.Core.Audit.App.WEB
            };
            this._ConfigurationTableService = ConfigurationTableService;
            this._ProductSupplierProductService = ProductSupplierProductService;
        }

        #endregion

        #region Actions

        #region Views
        /// <summary>
        /// Renders the main product page. The route Id is passed to the view as Identifier, and the
        /// role membership fetched for the Products view controls what the user may do there.
        /// </summary>
        public async Task<IActionResult> Index(Guid Id)
        {
            try
            {
                var model = new ProductViewModel();
                model.Identifier = Id;
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, HttpContext.User.GetADUserRole(), Modulos.Bidding, Vistas.Bidding_Products_Products);
                return View(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            { return StatusCode(505, ex.Message); }
            catch (Exception ex)
            { return StatusCode(500, ex); }
        }
        /// <summary>
        /// Parameterless form of ProductInfo. It gives the general details partial a model that has
        /// only membership and no product, unlike the routed GET overload further down.
        /// </summary>
        public async Task<IActionResult> ProductInfo()
        {
            try
            {
                var model = new ProductViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, HttpContext.User.GetADUserRole(), Modulos.Bidding, Vistas.Bidding_Products_ProductDetails_General);
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            { return StatusCode(505, ex.Message); }
            catch (Exception ex)
            { return StatusCode(500, ex); }
        }
        /// <summary>
        /// The route carries both the product id and whether the sub tab is shown, for example
        /// /ProductSystem/ProductExcel/{guid}/true.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> ProductExcel(Guid Id, bool Visible)
        {
            try
            {
                // Starts a new upload batch. The GUID stored under "Token" is read back by
                // GetDataFromFileProduct and GetDataFromFileProductUpdate and stamped on every
                // product row they parse. This view, or UpdateProducts, must therefore run earlier
                // in the same session, or those readers call ToString on a null session value.
                HttpContext.Session.SetString("Token", Guid.NewGuid().ToString());
                var model = new ProductViewModel();                
                model.SubTabVisible = Visible;
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, HttpContext.User.GetADUserRole(), Modulos.Bidding, Vistas.Bidding_Products_ProductExcel);
                model.Identifier = Id;
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            { return StatusCode(505, ex.Message); }
            catch (Exception ex)
            { return StatusCode(500, ex); }
        }

        #region Templates
        /// <summary>
        /// Asks the product service to build the new-product template for the current user. The
        /// action always answers Json("Ok") once the call completes, and an exception is not caught
        /// here.
        /// </summary>
        public async Task<IActionResult> CreateTemplate()
        {
            await ExecuteCreateTemplate(IsUpdate: false);

            return Json("Ok");
        }
        public async Task<IActionResult> GridExcelProducts()
        {
            try
            {
                var model = new ProductViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, HttpContext.User.GetADUserRole(), Modulos.Bidding, Vistas.Bidding_Products_GridExcelProducts);
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            { return StatusCode(505, ex.Message); }
            catch (Exception ex)
            { return StatusCode(500, ex); }
        }
        /// <summary>
        /// Renders the update grid partial. Its membership is read for the supplier product grid
        /// view, not for a view of its own.
        /// </summary>
        public async Task<IActionResult> GridUpdate()
        {
            try
            {
                var model = new ProductViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, HttpContext.User.GetADUserRole(), Modulos.Bidding, Vistas.BiddingProducts_ProductSupplierProduct_Grid);
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            { return StatusCode(505, ex.Message); }
            catch (Exception ex)
            { return StatusCode(500, ex); }
        }
        /// <summary>
        /// Same page setup as ProductExcel, but for bulk updates. It also replaces the session
        /// Token, so rows parsed afterwards belong to a new batch.
        /// </summary>
        public async Task<IActionResult> UpdateProducts()
        {
            try
            {
                var model = new ProductViewModel();
                HttpContext.Session.SetString("Token", Guid.NewGuid().ToString());
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, HttpContext.User.GetADUserRole(), Modulos.Bidding, Vistas.Bidding_Products_UpdateProducts);
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            { return StatusCode(505, ex.Message); }
            catch (Exception ex)
            { return StatusCode(500, ex); }
        }
        /// <summary>
        /// Requests the template in update mode (IsUpdate true), which the service receives
        /// alongside the user's email.
        /// </summary>
        public async Task<IActionResult> GetProducts()
        {
            await ExecuteCreateTemplate(IsUpdate: true);

            return Json("Ok");
        }
        /// <summary>
        /// Shared by CreateTemplate and GetProducts. It records a Query/OtherQuery audit entry for
        /// the user and then calls the service, so the audit values must be set before the service
        /// call.
        /// </summary>
        public async Task ExecuteCreateTemplate(bool IsUpdate)
        {
            auditLog.SetValues(auditLog, Entity.BiddingProducts, Galsavel.Milefen.Core.Audit.Action.Query, Fact.OtherQuery,
                                HttpContext.User.GetADUserEmail());
            await _service.CreateTemplate(auditLog, HttpContext.User.GetADUserEmail(), IsUpdate);
        }
        #endregion

        #region Reports
        /// <summary>
        /// Starts report generation and answers "OK" once the service call returns. There is no
        /// try/catch, so a failure reaches the framework's error handling.
        /// </summary>
        public async Task<IActionResult> Report()
        {
            await GenerateReport();

            return Json("OK");
        }
        /// <summary>
        /// Fills the audit log with a Query/OtherQuery entry for the current user before the
        /// service builds the report.
        /// </summary>
        public async Task GenerateReport()
        {
            auditLog.SetValues(auditLog, Entity.BiddingProducts, Galsavel.Milefen.Core.Audit.Action.Query, Fact.OtherQuery,
                                HttpContext.User.GetADUserEmail());
            await _service.GenerateReport(auditLog, HttpContext.User.GetADUserEmail());
        }
        #endregion

        #endregion

        #region Load File
        /// <summary>
        /// Receives the bulk update workbook. The file is uploaded only when the first item of
        /// FirstValidateFile's result is true. A file that fails validation still gets 200 OK with
        /// nothing uploaded. Only exceptions produce 505.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> LoadProductsUpdate(IFormFile files)
        {
            try
            {
                auditLog.SetValues(auditLog, Entity.BiddingProducts, Galsavel.Milefen.Core.Audit.Action.Update, Fact.LoadFile,
                                HttpContext.User.GetADUserEmail());

                // The second argument, 0, is passed to the shared validator as is. Only the
                // tuple's first item is checked here.
                if (this.generalFunctions.FirstValidateFile(files, 0).Item1)
                    await this.ExecuteUploadFile(files, true);

                return Ok();
            }
            catch (Exception ex)
            { return StatusCode(505, ex.Message); }
        }
        #region MyRegion
        /// <summary>
        /// Turns an update workbook into products that carry only SKU, name, state and the session
        /// Token. It returns an empty list when the file is null, when its name does not end in
        /// .xlsx, or when the first sheet does not have exactly 10 columns.
        /// </summary>
        public List<Product<Guid>> GetDataFromFileProductUpdate(IFormFile files)
        {
            var List = new List<Product<Guid>>();
            if (files != null)
            {
                // Spaces are removed and case is lowered before the extension check, so "Lista
                // Productos.XLSX" becomes "listaproductos.xlsx" and is accepted.
                if (files.FileName.Replace(" ", "").ToLower().EndsWith(".xlsx"))
                {
                    // UseHeaderRow makes the first sheet row the column names. Cells are then read
                    // by position through table.Columns[n].ColumnName, so the header text can
                    // change but the column order cannot.
                    DataSet result; using (var stream = files.OpenReadStream())
                    {
                        using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
                        { result = reader.AsDataSet(configuration: new ExcelDataSetConfiguration() { ConfigureDataTable = (_) => new ExcelDataTableConfiguration() { UseHeaderRow = true, } }); }
                    }
                    DataTable table = result.Tables[0];
                    if (table.Columns.Count == 10)
                    {
                        foreach (DataRow row in table.Rows)
                        {
                            // Rows with an empty first column (the SKU) are skipped, which drops
                            // blank trailing rows.
                            if (!String.IsNullOrEmpty(row[table.Columns[0].ColumnName].ToString()))
                            {
                                // The state cell is replaced in the row with a bool: true only for
                                // the exact text "Activo", false for anything else, including an
                                // empty cell. The boxed bool's ToString gives "True" or "False",
                                // which bool.Parse below accepts.
                                if (row[table.Columns[9].ColumnName].ToString() == "Activo")
                                    row[table.Columns[9].ColumnName] = true;
                                else
                                    row[table.Columns[9].ColumnName] = false;

                                // Columns 2 through 8 are read by the file check but not mapped.
                                // Only columns 0, 1 and 9 reach the product.
                                List.Add(new Product<Guid>
                                {
                                    ProductSKU = row[table.Columns[0].ColumnName].ToString(),
                                    ProductName = row[table.Columns[1].ColumnName].ToString(),
                                    ProductState = bool.Parse(row[table.Columns[9].ColumnName].ToString()),
                                    Identifier = Guid.Parse(HttpContext.Session.GetString("Token").ToString())
                                });
                            }
                        }
                    }
                }
            }
            return List;
        }
        /// <summary>
        /// Wraps the parsed update rows in a single ProductUpdate element with one Product child
        /// per row, holding SKU, name, state and Token as attributes. The returned list always has
        /// exactly one element, which is empty when the input list is empty.
        /// </summary>
        public List<XElement> GetXMLProductUpdate(List<Product<Guid>> List)
        {
            var elements = new List<XElement>(); ;
            {
                var lista = List.ToArray();
                int max = lista.Count();
                var List2 = new List<XElement>();
                for (int i = 0; i < max; i++)
                {
                    var productElement = lista.ElementAt(i);
                    List<XAttribute> list1 = new List<XAttribute>
                    {
                        new XAttribute("ProductSKU", productElement.ProductSKU),
                        new XAttribute("ProductName", productElement.ProductName),
                        new XAttribute("ProductState", productElement.ProductState),
                        new XAttribute("Token", productElement.Identifier),
                    };
                    var xmlElement = new XElement("Product", list1);
                    List2.Add(xmlElement);
                }
                var productDetail = new XElement("ProductUpdate", List2);
                elements.Add(productDetail);
            }
            return elements;
        }
        /// <summary>
        /// Saves a product posted as JSON. The dropdown ids on the view model become stub related
        /// objects that carry only their id before the domain object goes to the service.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ProductInfo([FromBody]ProductViewModel model)
        {
            #region Model
            model.Domain.ProductType = new ProductType<Guid>() { ProductTypeID = model.ProductTypeID };
            model.Domain.PackageUnit = new PackageUnit<Guid>() { PackageUnitID = model.PackageUnitID };
            model.Domain.TypeSaleTax = new TypeSaleTax<Guid>() { TypeSaleTaxID = model.TypeSaleTaxID };
            model.Domain.Manufacturer = new Manufacturer<Guid>() { ManufacturerID = model.ManufacturerID };
            model.Domain.Category = new Category<Guid>() { CategoryID = model.CategoryID };
            // The category variables are stored on the domain object as a JSON string, not as a
            // collection.
            model.Domain.ArrayOfVariables = JsonConvert.SerializeObject(model.ArrayOfVariables);
            #endregion

            try
            {
                // An empty ProductID means a new product, so Add is called with an Insert audit
                // entry. Any other id goes to Update with an Update audit entry.
                if (model.Domain.ProductID == Guid.Empty)
                {
                    auditLog.SetValues(auditLog, Entity.BiddingProducts, Galsavel.Milefen.Core.Audit.Action.Insert,
                                     Fact.SimpleQuery, HttpContext.User.GetADUserEmail());

                    await _service.Add(auditLog, model.Domain);
                }
                else
                {
                    auditLog.SetValues(auditLog, Entity.BiddingProducts, Galsavel.Milefen.Core.Audit.Action.Update,
                                      Fact.SimpleQuery, HttpContext.User.GetADUserEmail());

                    await _service.Update(auditLog, model.Domain);
                }

                // Returns the posted model as it was received and adjusted above. Nothing the
                // service returns is merged back into it.
                return Json(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            { return StatusCode(505, ex.Message); }
            catch (Exception ex)
            { return StatusCode(500, ex.InnerException?.Message ?? ex.Message); }
        }
        /// <summary>
        /// Loads a product into the general details partial and saves the resulting model in
        /// session for DrawVariables. Id Guid.Empty is used for a new product.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> ProductInfo(Guid Id, bool Visible)
        {
            try
            {
                var model = new ProductViewModel();
                model.Identifier = Id;
                // Reads the company's "CountryID" feature setting. The first entry's value must be
                // a GUID string, because it is parsed straight into model.CountryID.
                var configuration = await _ConfigurationTableService.GetListByOtherValues(auditLog, Guid.Empty, Guid.Empty, "CountryID", null);
                model.CountryID = Guid.Parse(configuration.Data.FirstOrDefault().FeatureConfigurationCompanyValue);

                var product = await _service.Get(auditLog, Id);
                model.SubTabVisible = Visible;
                // A product without a category gets a stub category with an empty id. Both the
                // Domain copy and the CategoryID assignment below then read Guid.Empty instead of
                // dereferencing null.
                if (product.Category == null)
                    product.Category = new Category<Guid>() { CategoryID = Guid.Empty };

                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, HttpContext.User.GetADUserRole(), Modulos.Bidding, Vistas.Bidding_Products_ProductDetails_General);
                model._IsChangedCategory = false;

                model.Domain = new ProductModel()
                {
                    ProductID = product.ProductID,
                    ProductName = product.ProductName,
                    ProductSKU = product.ProductSKU,
                    ProductLookUp = product.ProductLookUp,
                    ProductPriceControl = product.ProductPriceControl,
                    ProductState = product.ProductState,
                    ProductType = product.ProductType,
                    PackageUnit = product.PackageUnit,
                    Manufacturer = product.Manufacturer,
                    TypeSaleTax = product.TypeSaleTax,
                    Category = product.Category,
                    LastPrice = product.LastPrice,
                    LastQuantity = product.LastQuantity,
                    VariablesOfProduct = product.VariablesOfProduct
                };

                // For a new product the dropdown ids are all set to Guid.Empty. Otherwise they are
                // copied from the loaded product's related objects, which must be present except
                // for Category, which was filled in above.
                if (Id == Guid.Empty)
                {
                    model.ProductTypeID = Guid.Empty;
                    model.PackageUnitID = Guid.Empty;
                    model.ManufacturerID = Guid.Empty;
                    model.TypeSaleTaxID = Guid.Empty;
                    model.CategoryID = Guid.Empty;
                }
                else
                {
                    model.ProductTypeID = product.ProductType.ProductTypeID;
                    model.PackageUnitID = product.PackageUnit.PackageUnitID;
                    model.ManufacturerID = product.Manufacturer.ManufacturerID;
                    model.TypeSaleTaxID = product.TypeSaleTax.TypeSaleTaxID;
                    model.CategoryID = product.Category.CategoryID;
                }

                // Stored so DrawVariables can rebuild the form when the category changes without
                // reloading the product from the service.
                HttpContext.Session.SetString("ModelProduct", JsonConvert.SerializeObject(model));
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            { return StatusCode(505, ex.Message); }
            catch (Exception ex)
            { return StatusCode(500, ex); }
        }
        #endregion
        #endregion

        #region Get File
        /// <summary>
        /// Shared by both upload actions. It stores the file in blob storage with an empty second
        /// argument, then passes the value returned by the upload to the service together with the
        /// user and the IsUpdate flag. Insert and update of the products happen in the service.
        /// </summary>
        private async Task ExecuteUploadFile(IFormFile files, bool IsUpdate)
        {
            auditLog.SetValues(auditLog, Entity.BiddingProducts, Galsavel.Milefen.Core.Audit.Action.Insert, Fact.LoadFile,
                                HttpContext.User.GetADUserEmail());
            var File = await this.generalFunctions.UploadFiletoBlob(files, String.Empty);
            var idFile = File;
            await _service.InsertOrUpdateProducts(auditLog, HttpContext.User.GetADUserEmail(), idFile, IsUpdate);
        }
        /// <summary>
        /// Bulk insert counterpart of LoadProductsUpdate. It validates the file the same way and
        /// calls ExecuteUploadFile with IsUpdate false.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> LoadProducts(IFormFile files)
        {
            try
            {
                auditLog.SetValues(auditLog, Entity.BiddingProducts, Galsavel.Milefen.Core.Audit.Action.Insert, Fact.LoadFile,
                                HttpContext.User.GetADUserEmail());

                if (this.generalFunctions.FirstValidateFile(files, 0).Item1)
                    await this.ExecuteUploadFile(files, false);

                return Ok();
            }
            catch (Exception ex)
            { return StatusCode(505, ex.Message); }
        }
        /// <summary>
        /// Parses a new-product workbook with exactly 13 columns into products with fresh
        /// ProductIDs and related objects identified by name. Null files, non-.xlsx names and other
        /// column counts yield an empty list, and rows with an empty SKU are skipped.
        /// </summary>
        public List<Product<Guid>> GetDataFromFileProduct(IFormFile files)
        {
            var List = new List<Product<Guid>>();
            if (files != null)
            {
                if (files.FileName.Replace(" ", "").ToLower().EndsWith(".xlsx"))
                {
                    DataSet result; using (var stream = files.OpenReadStream())
                    {
                        using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
                        { result = reader.AsDataSet(configuration: new ExcelDataSetConfiguration() { ConfigureDataTable = (_) => new ExcelDataTableConfiguration() { UseHeaderRow = true, } }); }
                    }
                    DataTable table = result.Tables[0];
                    if (table.Columns.Count == 13)
                    {
                        foreach (DataRow row in table.Rows)
                        {
                            if (!String.IsNullOrEmpty(row[table.Columns[0].ColumnName].ToString()))
                            {
                                // Columns 6 (price control) and 8 (state) use the same rule: exact
                                // text "Activo" becomes true, anything else false. Each is written
                                // back into the row so bool.Parse can read it.
                                if(row[table.Columns[6].ColumnName].ToString().Equals( "Activo"))
                                    row[table.Columns[6].ColumnName] = true;
                                else
                                    row[table.Columns[6].ColumnName] = false;
                                if (row[table.Columns[8].ColumnName].ToString().Equals("Activo"))
                                    row[table.Columns[8].ColumnName] = true;
                                else
                                    row[table.Columns[8].ColumnName] = false;


                                // The last price, quantity and supplier default to 0, 0 and empty
                                // when their cells are blank.
                                int ProductLatsQuantity = 0; decimal ProductLastPrice = 0; string ProductLastSupplier = string.Empty;

                                if (!String.IsNullOrEmpty(row[table.Columns[10].ColumnName].ToString()))
                                {
                                    // decimal.Parse and int.Parse use the current culture and
                                    // throw on non-numeric text. For example, "12.50" in column 10
                                    // and "3" in column 11 give LastPrice 12.50 and LastQuantity 3
                                    // under a culture whose decimal separator is a point.
                                    ProductLastPrice = decimal.Parse(row[table.Columns[10].ColumnName].ToString());
                                }
                                if (!String.IsNullOrEmpty(row[table.Columns[11].ColumnName].ToString()))
                                {
                                    ProductLatsQuantity = int.Parse(row[table.Columns[11].ColumnName].ToString());
                                }
                                if (!String.IsNullOrEmpty(row[table.Columns[12].ColumnName].ToString()))
                                {
                                    ProductLastSupplier = row[table.Columns[12].ColumnName].ToString();
                                }

                                List.Add(new Product<Guid>
                                {
                                    ProductID = Guid.NewGuid(),
                                    ProductSKU = row[table.Columns[0].ColumnName].ToString(),
                                    ProductName = row[table.Columns[1].ColumnName].ToString(),
                                    ProductLookUp = row[table.Columns[2].ColumnName].ToString(),
                                    ProductType = new ProductType<Guid>() { ProductTypeName = row[table.Columns[3].ColumnName].ToString() },
                                    PackageUnit = new PackageUnit<Guid>() { PackageUnitName = row[table.Columns[4].ColumnName].ToString() },
                                    TypeSaleTax = new TypeSaleTax<Guid>() { TypeSaleTaxName = row[table.Columns[5].ColumnName].ToString() },
                                    ProductPriceControl = bool.Parse(row[table.Columns[6].ColumnName].ToString()),
                                    Manufacturer = new Manufacturer<Guid>() { ManufacturerName = row[table.Columns[7].ColumnName].ToString() },
                                    ProductState = bool.Parse(row[table.Columns[8].ColumnName].ToString()),
                                    Category = new Category<Guid>() { CategoryName = row[table.Columns[9].ColumnName].ToString() },                                                                 
                                    LastPrice = ProductLastPrice,
                                    LastQuantity = ProductLatsQuantity,
                                    LastSupplier = ProductLastSupplier,
                                    Identifier = Guid.Parse(HttpContext.Session.GetString("Token").ToString())
                                });

                                ProductLatsQuantity = 0; ProductLastPrice = 0;
                                ProductLastSupplier = string.Empty;
                            }
                        }
                    }
                }
            }

            return List;
        }
        /// <summary>
        /// Builds one ProductList element with a Product child per parsed row. The nested name
        /// properties must be non-null, which GetDataFromFileProduct guarantees by always creating
        /// those objects.
        /// </summary>
        public List<XElement> GetXMLProduct(List<Product<Guid>> List)
        {
            var elements = new List<XElement>();
            var index = 0;
            {
                var lista = List.ToArray();
                int max = lista.Count();
                // The inner for loop already covers every item, and index becomes max + 1
                // afterwards, so the while body runs once. For 3 products, i ends at 3, index
                // becomes 4 and the loop exits. For an empty list the body never runs, and the
                // result has no ProductList element at all.
                while (index < max)
                {
                    var i = 0;
                    var List2 = new List<XElement>();
                    for (i = 0; i < max; i++)
                    {
                        var productElement = lista.ElementAt(i);
                        List<XAttribute> list1 = new List<XAttribute>
                    {
                        new XAttribute("ProductID", productElement.ProductID),
                        new XAttribute("ProductSKU", productElement.ProductSKU),
                        new XAttribute("ProductName", productElement.ProductName),
                        new XAttribute("ProductLookUp", productElement.ProductLookUp),
                        new XAttribute("ProductTypeName", productElement.ProductType.ProductTypeName),
                        new XAttribute("PackageUnitName", productElement.PackageUnit.PackageUnitName),
                        new XAttribute("TypeSaleTaxName", productElement.TypeSaleTax.TypeSaleTaxName),
                        new XAttribute("ProductPriceControl", productElement.ProductPriceControl),
                        new XAttribute("ManufacturerName", productElement.Manufacturer.ManufacturerName),
                        new XAttribute("ProductState", productElement.ProductState),
                        new XAttribute("CategoryName", productElement.Category.CategoryName),
                        new XAttribute("Token", productElement.Identifier),
                    };
                        var xmlElement = new XElement("Product", list1);
                        List2.Add(xmlElement);
                    }
                    var productDetail = new XElement("ProductList", List2);
                    elements.Add(productDetail);
                    index = i + 1;
                }
            }
            return elements;
        }
        #endregion

        #region Grids

        /// <summary>
        /// Answers the bidding grid with an empty data set and resets the "Productss" session entry
        /// to the JSON of an empty string.
        /// </summary>
        [HttpPost]
        public IActionResult ReadBidding([DataSourceRequest] DataSourceRequest request)
        {
            IEnumerable<Product<Guid>> DomainProducts = new List<Product<Guid>>();

            HttpContext.Session.SetString("Productss", JsonConvert.SerializeObject(string.Empty));

            return Json(DomainProducts.ToDataSourceResult(request));
        }
        /// <summary>
        /// Same pattern as ReadBidding for the update grid, but resetting the "UpdateProduct"
        /// session entry.
        /// </summary>
        [HttpPost]
        public IActionResult ReadUpdate([DataSourceRequest] DataSourceRequest request)
        {
            IEnumerable<Product<Guid>> DomainProducts = new List<Product<Guid>>();

            HttpContext.Session.SetString("UpdateProduct", JsonConvert.SerializeObject(string.Empty));

            return Json(DomainProducts.ToDataSourceResult(request));
        }
        #endregion

        #region Grid MVC

        /// <summary>
        /// Renders the main product grid partial, with membership for the grid view.
        /// </summary>
        public async Task<IActionResult> ProductGrid()
        {
            try
            {
                var model = new ProductViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, HttpContext.User.GetADUserRole(), Modulos.Bidding, Vistas.BiddingProducts_Grid);
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            { return StatusCode(505, ex.Message); }
            catch (Exception ex)
            { return StatusCode(500, ex); }
        }
        /// <summary>
        /// Renders the supplier product grid, which uses its own view model type but the same
        /// membership lookup.
        /// </summary>
        public async Task<IActionResult> GridProductSupplierProduct()
        {
            try
            {
                var model = new ProductSupplierProductViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, HttpContext.User.GetADUserRole(), Modulos.Bidding, Vistas.BiddingProducts_ProductSupplierProduct_Grid);
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            { return StatusCode(505, ex.Message); }
            catch (Exception ex)
            { return StatusCode(500, ex); }
        }
        #endregion


        /// <summary>
        /// Server side read for the product grid. The Kendo request is turned into service query
        /// options together with the list of field names used for the grid columns.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadViewProducts([DataSourceRequest] DataSourceRequest request)
        {
            var realFields = new List<string>() { "ProductSKU", "ProductLookUp", "ProductName", "ProductTypeName", "PackageUnitName", "TypeSaleTaxName", "ManufacturerName", "ProductPriceControl", "ProductState" };

            var options = _GridInfraestructure.CreateOptionsFromRequest(request, realFields);

            var list = await _service.GetList(auditLog, options);

            // Total is taken from the service result instead of being counted from Data, so it can
            // differ from the number of rows returned.
            var result = new DataSourceResult()
            {
                Data = list.Data,
                Total = list.Total
            };

            return Json(result);
        }

        /// <summary>
        /// Same query flow as ReadViewProducts, with the same field list, but read from the
        /// supplier product service.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadViewProductSupplierProduct([DataSourceRequest] DataSourceRequest request)
        {
            var realFields = new List<string>() { "ProductSKU", "ProductLookUp", "ProductName", "ProductTypeName", "PackageUnitName", "TypeSaleTaxName", "ManufacturerName", "ProductPriceControl", "ProductState" };

            var options = _GridInfraestructure.CreateOptionsFromRequest(request, realFields);

            var list = await _ProductSupplierProductService.GetList(auditLog, options);

            var result = new DataSourceResult()
            {
                Data = list.Data,
                Total = list.Total
            };

            return Json(result);
        }

        #region Variables
        /// <summary>
        /// Called when the category changes on the details form. It reloads the model saved by the
        /// routed ProductInfo GET and redraws only the ProductVariables partial for the new
        /// category Id.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> DrawVariables(Guid Id)
        {
            try
            {
                // Requires that ProductInfo(Id, Visible) already ran in this session. Without the
                // "ModelProduct" entry, deserialization throws, and the catch below returns the
                // exception as JSON.
                var myModeltemp = JsonConvert.DeserializeObject<ProductViewModel>(HttpContext.Session.GetString("ModelProduct"));
                // The flag and the new CategoryID tell the partial that the category was changed
                // on the form, in contrast to the false value set when the product is first
                // loaded.
                myModeltemp._IsChangedCategory = true;
                myModeltemp.CategoryID = Id;

                // Gives the partial an empty variable list to work with when the stored model has
                // no Domain.
                if (myModeltemp.Domain == null)
                    myModeltemp.Domain = new ProductModel() { VariablesOfProduct = new List<ProductVariable<Guid>>() };

                return PartialView("ProductVariables", myModeltemp);
            }
            catch (Exception ex) { return Json(ex); }
        }
        #endregion
        #endregion
    }
}
