/*
 * Controller actions for biddings and their products: showing the index view, finishing and saving
 * a bidding, adding and editing bidding products, and checking rows from uploaded files. Finishing
 * and saving call the stored procedure spIFFBidding_SendBiddingEmail_Finished through a new
 * MilefenContext, built from the connection string in appsettings.json on every call. Product
 * actions go through _service and return a BiddingProductViewModel that carries a ManagerError
 * code. Most failures come back as 200 OK with that code, not as an error status. The upload
 * helpers convert the rows to XML, store the raw rows with _BiddingWorkDataService and then call
 * the transactional product update. Along the way they overwrite the controller fields
 * _listproducts and dataresultbp.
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
using Galsavel.Milefen.UI.WebAdmin.Infraestructure.Enums;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.Core.Domain.Bidding;
using WebSite.Models.Extender;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure.Commn;
using Galsavel.Milefen.Core.Util;
using Kendo.Mvc.UI.Fluent;
using Microsoft.AspNetCore.Http;
using WebSite.Util;
using System.Globalization;
using ExcelDataReader;
using System.Data;
using Galsavel.Milefen.Core.Domain.MDM;
using System.Xml.Linq;
using Galsavel.Milefen.UI.WebAdmin.Models.Extender;
using Galsavel.Milefen.Core;
using Galsavel.Milefen.Core.Domain.IDM;
using Galsavel.Milefen.Core.Domain.Security;
using Microsoft.AspNetCore.Authentication;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.FileManager;
using Microsoft.Extensions.Options;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure.Extensions;
using Galsavel.Milefen.Core.Util.Extensions;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        #region   Index

        /// <summary>
        /// Default Method to mapping index view on controller
        /// </summary>
        /// <param name="Id"> the receive id for the view bidding</param>
        public async Task<IActionResult> Index(Guid Id)
        {
            // Looks up the bidding by its public Identifier. An Id with no match makes
            // FirstOrDefault return null, and reading BiddingID on the next line then throws.
            var biding = await _serviceBidding.QueryAsync(x => x.Identifier == Id);
            // The view model gets every bidding status (the predicate b => true matches all rows),
            // every category and the internal BiddingID of the matched bidding.
            return View(new Galsavel.Milefen.UI.WebAdmin.Models.Extender.BiddingViewModel(await _BiddingStatusService.QueryAsync(b => true), _CategoryService.CategoryAll, biding.FirstOrDefault().BiddingID));
        }

        #endregion


        #region Crear BiddingSystem

        /// <summary>
        /// Method that create
        /// </summary>
        /// <param name="model">the receive model by body request</param>
        [HttpPost]
        public async Task<IActionResult> btnfinishbidding([FromBody]BiddingViewModel model)
        {
            // An invalid body gets 200 OK with a RecordNotFound result, the same answer as an
            // empty procedure result or an exception.
            if (!ModelState.IsValid)
            {
                return Ok(new BiddingViewModel(model, resultado: ManagerError.RecordNotFound));
            }
            BiddingViewModel data = null;
            // The anonymous object is given to AddAllParameters. Both email flags are sent as the
            // string "True", and the shared auditLog goes along with them.
            var parameters = new
            {
                BiddingID_IN = model.BiddingID,
                SendFinishEmail_IN = "True",
                SendFinishEmailCustomer_IN = "True",
                auditLog
            };

            try
            {

                // A fresh configuration is built from appsettings.json for this call, and the
                // context is disposed at the end of the using block.
                using (var data_ = new DataAccessLayer.MilefenContext(new Microsoft.Extensions.Configuration.ConfigurationBuilder().AddJsonFile("appsettings.json").Build().GetConnectionString("Galsavel.Milefen.DataAccessLayer.MilefenContext")))
                {
                    // Exec maps the procedure's result rows to BiddingViewModel and keeps only the
                    // first one. If no row comes back, data stays null.
                    data_.LoadStoredProc("[Bidding].[spIFFBidding_SendBiddingEmail_Finished]").AddAllParameters(parameters).Exec(r => data = r.ToList<BiddingViewModel>().FirstOrDefault());

                }
                if (data != null)
                    return Ok(data);
                return Ok(new BiddingViewModel(model, resultado: ManagerError.RecordNotFound));
            }
            catch (Exception e)
            {
                // Any exception ends in the same RecordNotFound response, so the caller cannot
                // tell a failure from an empty result.
                string err = e.AllMessages();
                return Ok(new BiddingViewModel(model, resultado: ManagerError.RecordNotFound));
            }
        }

        /// <summary>
        /// Method that create
        /// </summary>
        /// <param name="model">the receive model by body request</param>
        [HttpPost]
        public async Task<IActionResult> AddBidding([FromBody]BiddingViewModel model)
        {
            // A model with an empty BiddingID is a new bidding and is audited as Add. Any other ID
            // is audited as Edit.
            auditLog.EntityAffected = AuditedEntity.Bidding;
            auditLog.Method = model.BiddingID == Guid.Empty ? AuditedMethod.Add : AuditedMethod.Edit;
            auditLog.Description = model.BiddingID == Guid.Empty ? AuditedDescription.BiddingAdd : AuditedDescription.BiddingEdit;
            // Saves the converted entity for the current user. A null result falls through to
            // BadRequest at the end of the method.
            var r = await _serviceBidding.SaveBidding(model.ConvertToEntityModel(), base.UserId, auditLog);

            if (r != null)
            {
                BiddingViewModel data = null;
                // The email procedure runs only when ProductSKU is null. With a SKU, the saved
                // entity is returned directly.
                if (model.ProductSKU == null)
                {
                    // Uses r.BiddingID, the ID returned by the save, so a new bidding is
                    // referenced by its newly created ID. The flag sent here is SendEmail_IN, not
                    // the finish-email flags.
                    var parameters = new
                    {
                        BiddingID_IN = r.BiddingID,
                        SendEmail_IN = "True",
                        auditLog
                    };

                    using (var data_ = new DataAccessLayer.MilefenContext(new Microsoft.Extensions.Configuration.ConfigurationBuilder().AddJsonFile("appsettings.json").Build().GetConnectionString("Galsavel.Milefen.DataAccessLayer.MilefenContext")))
                    {
                        data_.LoadStoredProc("[Bidding].[spIFFBidding_SendBiddingEmail_Finished]").AddAllParameters(parameters).Exec(result => data = result.ToList<BiddingViewModel>().FirstOrDefault());
                    }
                    // If the procedure returns no row, the method falls through and returns the
                    // saved entity with ManagerError.None.
                    if (data != null)
                        return Ok(data);
                }

                return Ok(new BiddingViewModel(r.BiddinViewModelFormEntity(), ManagerError.None));
            }

            return BadRequest();
        }

        #endregion

        #region Crear Productos
        /// <summary>
        /// Method for view the form asociate to add products on bidding
        /// </summary>
        /// <param name="Id">the id receive for parameter</param>
        public async Task<IActionResult> AddProducts(Guid Id)
        {
            // Loads the bidding by its Identifier, because idIdentifier is true, and hands it to
            // the view.
            return View(await _serviceBidding.GetBiddingById(Id, idIdentifier: true));
        }


        [HttpPost]
        public async Task<IActionResult> UpdateProduct([FromBody]BiddingProductViewModel model)
        {
            BiddingProduct<Guid> bidProduct = null;
            // Only BiddingProductID is read from the model. The stored entity is passed to Update
            // exactly as it was found.
            bidProduct = _service.FindById(model.BiddingProductID);
            if (bidProduct != null)
            {

                BiddingProduct<Guid> p = _service.Update(bidProduct);
                // Validation errors are read from the MetaInfo of the entity that Update returns,
                // and getErrorString turns them into one string.
                if (p.MetaInfo.ValidationErrors != null)
                {
                    string strError = generalFunctions.getErrorString(p.MetaInfo);                    
                    return Ok(new BiddingProductViewModel(ManagerError.ValidationError,strError));
                }
                return Ok(new BiddingProductViewModel(p.ConvertToViewModelForm(), null));
            }
            // A product that does not exist gets RecordNotFound with the resource message conteo.
            return Ok(new BiddingProductViewModel(result: ManagerError.RecordNotFound, message: Galsavel.Milefen.UI.WebAdmin.Resources.Views.Admin.BiddingSystem.conteo));
        }
        /// <summary>
        /// Edit quantity biddingProduct
        /// </summary>
        [HttpPost("[controller]/[action]/{IDProduct}/{Quantity}/{Justification}")]
        public async Task<IActionResult> EditQuantity(Guid IDProduct, int Quantity, string Justification)
        {
            // All three values come from the route path, so Justification must fit in a single URL
            // segment.
            BiddingProduct<Guid> biddproduct = _service.FindById(IDProduct);
            if (biddproduct != null)
            {
                biddproduct.BiddingProductComment = Justification;
                biddproduct.BiddingProductQuantity = Quantity;
                _service.Update(biddproduct);

                // Unlike UpdateProduct, validity here is read from the service's IsValid after the
                // update, and errors come from _service.MetaInfo.
                if (_service.IsValid)
                    return Ok(new BiddingProductViewModel(biddproduct.ConvertToViewModelForm(), null));
                else
                {
                    string strError = generalFunctions.getErrorString(_service.MetaInfo);                    
                    return Ok(new BiddingProductViewModel(ManagerError.ValidationError, strError));
                }
            }

            return Ok(new BiddingProductViewModel(result: ManagerError.RecordNotFound));
        }

        /// <summary>
        /// Method for create biddingproducts
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> AddBiddingProduct([FromBody]BiddingProductViewModel model)
        {
            // Adding or changing a product is audited as an edit of the bidding it belongs to.
            auditLog.EntityAffected = AuditedEntity.Bidding;
            auditLog.Method = AuditedMethod.Edit;
            auditLog.Description = AuditedDescription.BiddingEdit;

            BiddingProduct<Guid> bidProduct;
            // A model with a BiddingProductID updates that row. A model without one inserts a new
            // bidding product.
            if (model.BiddingProductID.HasValue)
            {
                // If the ID is given but no row matches, the method reaches BadRequest at the end.
                bidProduct = _service.FindById(model.BiddingProductID.Value);
                if (bidProduct != null)
                {

                    // model.Convert copies the model's values onto the stored entity, and the
                    // response is built from that same entity.
                    _service.Update(model.Convert(bidProduct));
                    if (_service.IsValid)
                        return Ok(new BiddingProductViewModel(bidProduct.ConvertToViewModelForm(), null));
                    else
                        return Ok(new BiddingProductViewModel(ManagerError.ValidationError, _service.MetaInfo));
                }
            }
            else
            {

                //Modificación se actualiza el querystarting para que incluya el producto asignado en su momento al tenant
                Expression<Func<BiddingProduct<Guid>, bool>> _expression = (x => x.ProductID == model.ProductID &&
                                                             x.BiddingID == model.BiddingID && x.ManufacturerID == model.ManufacturerID);
                // A product counts as already assigned only when product, bidding and manufacturer
                // all match. The same product with a different manufacturer can still be added.
                var query = await _service.QueryAsync(_expression);
                // A duplicate returns ReferecialIntegrity with the ProductAssigned message, and
                // nothing is inserted.
                if (Enumerable.Any(query))
                    return Ok(new BiddingProductViewModel(result: ManagerError.ReferecialIntegrity, message: Galsavel.Milefen.UI.WebAdmin.Resources.Views.Shared.ProductAssigned));
                else
                {
                    // ProductID must be set, because casting a null Guid? throws. A product
                    // missing from the catalog leads to BadRequest.
                    var productSelected = _ProductService.FindById((Guid)model.ProductID);
                    if (productSelected != null)
                    {
                        // Bidding-specific values such as quantity, delivery date, weights and
                        // PriceXml come from the model. Keys, measures, metric units and
                        // specifications are copied from the catalog product. BiddingID and
                        // BiddingProductQuantity must be non-null, or reading .Value throws.
                        _service.Insert(new BiddingProduct<Guid>
                        {
                            BiddingID = model.BiddingID.Value,
                            Description = model.Description,
                            BiddingTypeID = model.BiddingTypeID,
                            Specifications = model.Specifications,
                            ProductID = productSelected.ProductID,
                            IsTemp = productSelected.IsTemp,
                            ProductKey = productSelected.ProductKey,
                            BiddingProductQuantity = model.BiddingProductQuantity.Value,
                            IdentifierProductTemp = productSelected.Identifier,
                            Identifier = Guid.NewGuid(),
                            BiddingProductStatusID = model.BiddingProductStatusID.HasValue ? model.BiddingProductStatusID.Value : new Guid?(),
                            BiddingProductComment = model.BiddingProductComment,
                            BiddingProductDeliveryDate = model.BiddingProductDeliveryDate.HasValue ? model.BiddingProductDeliveryDate.Value : new DateTime?(),
                            ManufacturerID = model.ManufacturerID.HasValue ? model.ManufacturerID.Value : new Guid?(),
                            ManufacturerRequired = model.ManufacturerRequired,
                            Volume = model.Volume,
                            PriceXml = model.PriceXML,
                            Weight = model.Weight,
                            WeightUnit = model.WeightUnit,
                            WeightUnitVol = model.WeightUnitVol,
                            ProductCategoryCode = model.ProductCategoryCode,
                            MeasureID = productSelected.MeasureID,
                            MetricGroupID = productSelected.MetricGroupID,
                            MetricUnitID = productSelected.MetricUnitID,
                            MetricUnitVolumeID = productSelected.MetricUnitVolumeID,
                            ProductGenericProperties = productSelected.ProductGenericProperties,
                            ProductSpecifications = productSelected.ProductSpecifications,
                            ServiceCategoryID = productSelected.ServiceCategoryID,
                            SpecificationSheet = productSelected.SpecificationSheet
                        });

                        if (_service.IsValid)
                        {
                            // On success the response carries only ManagerError.None, not the
                            // inserted record.
                            return Ok(new BiddingProductViewModel(resultado: ManagerError.None));
                        }
                        else
                        {
                            string strError = generalFunctions.getErrorString(_service.MetaInfo);
                            
                            return Ok(new BiddingProductViewModel(ManagerError.ValidationError, strError));
                        }                          
                    }
                }
            }

            return BadRequest();
        }
        #endregion

        #region create, searchvendor
        
            /// <summary>
            /// Method for create the bidding in the database
            /// </summary>
            /// <param name="request">for return the collection by datasource</param>
            /// <param name="BiddingID">the receive bidding id by the request</param>
            [HttpPost]
        public async Task<IActionResult> ReadCreateProducts([DataSourceRequest] DataSourceRequest request, Guid BiddingID)
        {
            // An empty list is passed to Insert and then serialized, so the response is always an
            // empty JSON array.
            List<BiddingProduct<Guid>> biddingproducts = new List<BiddingProduct<Guid>>();
            /* for create collection with the products received*/
            _BiddingWorkDataService.Insert(biddingproducts);

            return Json(biddingproducts);
        }

        [HttpPost]
        public async Task<IActionResult> ReadCreateProductsBC([DataSourceRequest] DataSourceRequest request)
        {
            // Same as ReadCreateProducts: an empty list is inserted and returned.
            List<BiddingProduct<Guid>> biddingproducts = new List<BiddingProduct<Guid>>();
            /* for create collection with the products received*/
            _BiddingWorkDataService.Insert(biddingproducts);
            return Json(biddingproducts);
        }

        #endregion

        #region upload
        [HttpPost]
        public async Task<JsonResult> LoadProductsCreate(IFormFile files)
        {
            List<BiddingProduct<Guid>> dataFromFile;
            var contentType = files.ContentType;
            bool correcto = true;
            // The rows are whatever GetDataFromFileBidding reads from the uploaded file. Every row
            // is returned, with any problem written into the row's ExceptionType and Exception.
            dataFromFile = await GetDataFromFileBidding(files);

            if (dataFromFile.Count > 0)
            {
                // Checking stops at the first failing row because of break, so rows after it come
                // back unchecked.
                foreach (var a in dataFromFile)
                {
                    BiddingProduct<Guid> ta = new BiddingProduct<Guid>();
                    MDMProduct<Guid> ba = new MDMProduct<Guid>();
                    string uno = "";


                    // A blank SKU sets only the local uno before stopping, so no returned row is
                    // marked with that message.
                    if (a.ProductSKU == null || a.ProductSKU == "")
                    {
                        uno = "El campo SKU es obligatorio";
                        correcto = false;
                        break;
                    }
                    if (a.ProductSKU != null)
                    {
                       
                        // The SKU is looked up in the catalog of the current CompanyID. Reading
                        // .Result waits for the query to finish.
                        var prod = _ProductService.QueryAsync(x => x.ProductSKU == a.ProductSKU && x.CompanyID == CompanyID);

                        // Exactly one catalog match is required: zero matches means not found, and
                        // two or more means the SKU is ambiguous.
                        if (prod.Result.Count() == 0)
                        {
                            correcto = false;
                            a.ExceptionType = "Product";
                            a.Exception = "El producto no se encontro en Catálogo";
                            break;
                        }

                        if (prod.Result.Count() > 1)
                        {
                            correcto = false;
                            a.ExceptionType = "Product";
                            a.Exception = "Hay mas de un producto con el codigo indicado en catálogo";
                            break;
                        }

                        if (prod.Result.Count() == 1)
                        {
                            // A single match replaces the row's ProductID, SKU and Description
                            // with the catalog values.
                            ba = prod.Result.FirstOrDefault();
                            a.ProductID = ba.ProductID;
                            a.ProductSKU = ba.ProductSKU;
                            a.Description = ba.Description;
                        }

                        // The matched product must have ShowForBidding set, or the row is
                        // rejected.
                        if (ba.ShowForBidding == false)
                        {
                            correcto = false;
                            a.ExceptionType = "Product";
                            a.Exception = "El producto indicado en catálogo no cumple con la condición \"Show Biding\"";
                            break;
                        }
                   
                        // The manufacturer name is resolved only when ManufacturerRequired is
                        // true, and a BAD_GUID result rejects the row. Otherwise the default
                        // manufacturer ID from the constants is used.
                        if (a.ManufacturerRequired == true)
                        { 
                            a.ManufacturerID = GetGuidFromName(a.ManufacturerIDname);
                            if (a.ManufacturerID.Equals(BAD_GUID) == true)
                            { 
                                correcto = false;
                                a.ExceptionType = "Model";
                                a.Exception = "El fabricante indicado en catálogo no existe";
                                break;
                            }
                        }
                        else
                        { 
                            a.ManufacturerID = Guid.Parse(Galsavel.Milefen.Core.Constants.ID.Manufacturer.Default);
                        }
                    }
                }
            }
            return Json(dataFromFile);
        }

        [HttpPost]
        public async Task<JsonResult> LoadProductsEdit(IFormFile files)  
        {
            List<BiddingProduct<Guid>> dataFromFile;
            dataFromFile = await GetDataFromFileBidding(files);


            // Unlike the create check, there is no break here: every row is checked. A later
            // failing check overwrites the earlier message, so a row fails as "Product" and also
            // has a date without "/" ends up reporting only "DD".
            if (dataFromFile.Count > 0)
            {
                foreach (var a in dataFromFile)
                {
                    BiddingProduct<Guid> ta = new BiddingProduct<Guid>();
                    // Each row must point to an existing bidding product whose supplier product
                    // exists. A null from either FindById makes the next lookup throw.
                    BiddingProduct<Guid> b = _service.FindById(a.BiddingProductID);
                    ProductSupplierProduct<Guid> c = _ProductSupplierProductService.FindById(b.SupplierProductID);
                    MDMProduct<Guid> ba = new MDMProduct<Guid>();
                    IFF_Supplier<Guid> sp = _supplierService.FindById(c.SupplierID);

                    string uno = "";

                    // As in the create check, a blank SKU sets only the local uno, and the catalog
                    // lookup still runs with that SKU.
                    if (a.ProductSKU == null || a.ProductSKU == "")
                    {
                        uno = "El campo SKU es obligatorio";
                    }

                    // Same company-scoped SKU lookup as the create check, but each outcome only
                    // marks the row.
                    var prod = _ProductService.QueryAsync(x=>x.ProductSKU== a.ProductSKU && x.CompanyID == CompanyID);
                    if (prod.Result.Count() == 0)
                    {
                        a.ExceptionType = "Product";
                        a.Exception = "El producto no se encontro en Catálogo";
                    }
                                       
                    if (prod.Result.Count() > 1)
                    {
                        a.ExceptionType = "Product";
                        a.Exception = "Hay mas de un producto con el codigo indicado en catálogo";
                    }

                    if (prod.Result.Count() == 1)
                    {
                        ba = prod.Result.FirstOrDefault();
                        a.ProductID = ba.ProductID;
                        a.ProductSKU = ba.ProductSKU;
                        a.Description = ba.Description;
                    }
                    // When there was not exactly one match, ba is still the new empty MDMProduct,
                    // so this reads its default ShowForBidding.
                    if (ba.ShowForBidding == false)
                    {
                        a.ExceptionType = "Product";
                        a.Exception = "El producto indicado en catálogo no cumple con la condición \"Show Biding\"";
                    }


                    // The manufacturer is looked up by name within the company and again through
                    // GetGuidFromName. Either one failing writes the same "Model" message.
                    var modelo =
                        _ManufacturerService.QueryAsync(
                            x => x.ManufacturerName == a.ManufacturerIDname && x.CompanyID == CompanyID);
                    if (a.ManufacturerRequired == true)
                    { 
                        if (modelo.Result.Count() == 0)
                        {
                            a.ExceptionType = "Model";
                            a.Exception = "El fabricante indicado en catálogo no existe";
                        }
                        a.ManufacturerID = GetGuidFromName(a.ManufacturerIDname);
                        if (a.ManufacturerID.Equals(BAD_GUID) == true)
                        {
                            a.ExceptionType = "Model";
                            a.Exception = "El fabricante indicado en catálogo no existe";

                        }
                    }
                    else
                    { 
                        a.ManufacturerID = Guid.Parse(Galsavel.Milefen.Core.Constants.ID.Manufacturer.Default);
                    }

                    // The delivery date is only checked for a "/" character. A null date string
                    // throws here.
                    if (a.BiddingProductDeliveryDateStr.Contains("/") == false)
                    {
                        a.ExceptionType = "DD";
                        a.Exception = "La fecha debe estar en el formato= DD/MM/YYYY";
                    }
                }
            }

            return Json(dataFromFile);
        }

        /// <summary>
        /// Upload Excel file.
        /// </summary>
        private async Task<GridResult<BiddingProduct<Guid>>> ExcecuteUploadCreateProducts(List<BiddingProduct<Guid>> dataFromFile,                                                                                          bool IsCreate)
        {
            // Replaces the shared _listproducts with the bidding's current products.
            _listproducts = new List<BiddingProduct<Guid>>();
            // Supplier and bidding are both taken from the first row, so every row is treated as
            // belonging to that one bidding and supplier.
            var sp = (from p in dataFromFile select p.SupplierID).FirstOrDefault();
            var idbidding = (from p in dataFromFile select p.BiddingID).FirstOrDefault();
            // If no bidding matches, id is null and the next line throws.
            var id = _serviceBidding.Entities.FirstOrDefault(x => x.BiddingID == idbidding);
            _listproducts = id.BiddingProducts.ToList();

            // Each row becomes an XML element under a BiddingProductList root, which is passed to
            // the transactional update.
            var list = GetXMLBiddingProduct(dataFromFile);
            var xelement = new XElement("BiddingProductList");
            foreach (var element in list)
                xelement.Add(element);
            var sp1 = _supplierService.FindById(sp);
            Guid supplierId;
            // On create, the supplier ID is azureAdOptions.CompanyID parsed as a Guid. On edit it
            // is the supplier found from the first row.
            if (IsCreate == true) { supplierId = Guid.Parse(azureAdOptions.CompanyID); }
                else { supplierId = sp1.SupplierID; }

            // The raw rows are stored through _BiddingWorkDataService before the transactional
            // update runs.
            _BiddingWorkDataService.Insert(dataFromFile);

            // Passes the bidding, its existing products, the XML, the supplier, the user and the
            // audit log. The flag after auditLog is false here and true in the edit helper.
            return await _service.UpdateTransactionalBiddingProducts(id, id.BiddingProducts.ToList(), xelement, supplierId, base.UserId, auditLog, false, IsCreate);
        }

        private async Task<GridResult<BiddingProduct<Guid>>> ExcecuteUploadEditProducts(List<BiddingProduct<Guid>> dataFromFile,                                                                                         bool IsCreate)
        {
            _listproducts = new List<BiddingProduct<Guid>>();
            // Loads each referenced bidding product in file order. An ID that is not found adds a
            // null entry.
            foreach (BiddingProduct<Guid> item in dataFromFile)
            {
                _listproducts.Add(_service.FindById(item.BiddingProductID));
            }
            var sp = (from p in dataFromFile select p.SupplierID).FirstOrDefault();

            var bidding = _listproducts.ToList();
            var list = GetXMLBiddingProduct(dataFromFile);
            var xelement = new XElement("BiddingProductList");
            foreach (var element in list)
                xelement.Add(element);
            var sp1 = _supplierService.FindById(sp);

            Guid supplierId;
            if (IsCreate == true) { supplierId = Guid.Parse(azureAdOptions.CompanyID); }
            else { supplierId = sp1.SupplierID; }

            // Fills the shared dataresultbp with the uploaded rows and their count.
            dataresultbp.Data = dataFromFile.ToList();
            dataresultbp.Total = dataFromFile.Count;

            _BiddingWorkDataService.Insert(dataFromFile);

            // The bidding comes from the Bidding property of the first loaded product, so the
            // first row must reference an existing product.
            return await _service.UpdateTransactionalBiddingProducts(bidding.FirstOrDefault().Bidding, bidding, xelement, supplierId, base.UserId, auditLog, true, IsCreate);
        }
        #endregion
    }
}
