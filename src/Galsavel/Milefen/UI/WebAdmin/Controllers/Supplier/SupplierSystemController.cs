/*
 * Serves the administration site's supplier screens: pages and partial tabs for a supplier's
 * general data, categories, certifications, contacts and addresses, plus the approval lists and a
 * stored formula. Most page actions build a view model, attach membership information fetched for
 * the user's role, the AdminSuppliers module and one view, and render it. Grid read actions pass a
 * Kendo DataSourceRequest and a list of field names to CreateOptionsFromRequest, query a service
 * with the result, and return the rows and total as a DataSourceResult in JSON. The category,
 * certification, contact and address write actions rebuild domain references from the flat IDs
 * posted, stamp the shared audit log with entity and action, and then call the matching service.
 * Where an action catches them, service faults become status 505 and other exceptions become 500.
 */
namespace Galsavel.Milefen.UI.WebAdmin.Controllers.Supplier
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Galsavel.Milefen.Core.Audit;
    using Galsavel.Milefen.UI.Services.Contracts;
    using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
    using Galsavel.Milefen.UI.WebAdmin.Models.Extender;
    using WebSite.Controllers;
    using WebSite.Models.Extender;
    using Kendo.Mvc.UI;
    using Microsoft.AspNetCore.Authentication;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.Extensions.Options;

    /// <summary>
    /// Attribute routes here replace [controller] with SupplierSystem. For example, Index is
    /// reached at SupplierSystem/Index/{Id}/{SupplierID}, and the tab actions are reached at
    /// SupplierSystem/&lt;action&gt;/{Id}/{Visible}.
    /// </summary>
    public class SupplierSystemController : BaseController
    {
        /// <summary>
        /// Supplier-level service, used for the evaluation, the general supplier grid and the
        /// formula.
        /// </summary>
        private readonly ISupplierService _serviceSupplier;
        /// <summary>
        /// Contact, address, category and certification services each back one tab, with its grid
        /// read, detail and write actions.
        /// </summary>
        private readonly ISupplierContactService _serviceSupplierContact;
        private readonly ISupplierAddressService _serviceSupplierAddress;
        private readonly ISupplierCategoryService _serviceSupplierCategory;
        private readonly ISupplierCertificationService _serviceSupplierCertification;
        /// <summary>
        /// Company-supplier link service, which reads the supplier records by state and updates
        /// approval data.
        /// </summary>
        private readonly ICompanySupplierService _companySupplierService;
        /// <summary>
        /// Gives the membership information attached to every view model except those of
        /// ViewSupplierCreate and GetFormula.
        /// </summary>
        private readonly IDomainObjectRoleService _serviceMemberShip;
        /// <summary>
        /// Created by this controller and shared by every grid read action to turn a Kendo request
        /// plus a field list into service options.
        /// </summary>
        private readonly GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Built once with the company and application. Write actions call SetValues on it just
        /// before each service call, so at any moment it holds the entity, action and email of the
        /// latest write made by this instance.
        /// </summary>
        private readonly AuditLog auditLog;
        /// <summary>
        /// Options snapshot kept after the constructor has read CompanyID from it.
        /// </summary>
        private AzureAdOptions azureAdOptions;

        public SupplierSystemController(
            ISupplierService serviceSupplier,
            ISupplierContactService serviceSupplierContact,
            ISupplierAddressService serviceSupplierAddress,
            ISupplierCategoryService serviceSupplierCategory,
            ISupplierCertificationService serviceSupplierCertification,
            IDomainObjectRoleService serviceMemberShip,
            IOptions<AzureAdOptions> _AzureAdOptions,
            ICompanySupplierService companySupplierService)
        {
            this._serviceSupplier = serviceSupplier;
            this._serviceSupplierContact = serviceSupplierContact;
            this._serviceSupplierAddress = serviceSupplierAddress;
            this._serviceSupplierCategory = serviceSupplierCategory;
            this._serviceSupplierCertification = serviceSupplierCertification;
            this._serviceMemberShip = serviceMemberShip;
            _companySupplierService = companySupplierService;
            this._GridInfraestructure = new GridInfraestructure();

            // The options value is read once. CompanyID must be a Guid string, because Guid.Parse
            // throws on a null or badly formed value, and then the controller cannot be built and
            // none of its actions can run.
            this.azureAdOptions = _AzureAdOptions.Value;
            // The company and App stay fixed for the instance. SetValues later adds the per-call
            // entity, action, fact and user email.
            this.auditLog = new AuditLog
            {
                CompanyID = Guid.Parse(this.azureAdOptions.CompanyID),
                App = App.AdministratorSite
            };
        }

        #region "Proveedor Sistema"
        /// <summary>
        /// Both route segments must bind as Guids. A URL such as SupplierSystem/Index/abc/def does
        /// not bind these parameters as valid Guids.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{SupplierID}")]
        public async Task<IActionResult> Index(Guid Id,Guid SupplierID)
        {
            try
            {
                
                // Both IDs go onto the model. The evaluation below is loaded by Id only, not by
                // SupplierID.
                SupplierViewModel model = new SupplierViewModel();
                model.Identifier = Id;
                model.SupplierID = SupplierID;
                model.Evaluation = await this._serviceSupplier.GetEvauation(Id);
                // The role comes from the signed-in user's claims through GetADUserRole. The
                // module and view constants select which membership entry is returned;
                // ProviderSystem is the view used for this page.
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.ProviderSystem, null);
                return View(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                // FaultException<ExceptionDetail> is the WCF fault type. Only its message text is
                // returned, with status 505.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other exception becomes status 500, with the exception object itself given
                // as the result value.
                return StatusCode(500, ex);
            }
        }
        [HttpPost]
        public async Task<IActionResult> ReadViewCompanySupplier([DataSourceRequest]DataSourceRequest request)
        {
            // Field names handed with the request to CreateOptionsFromRequest. This grid adds
            // SupplierState to the name and TIN used by the other supplier grids.
            var list = new List<string> {
                "SupplierName",
                "SupplierTIN",
                "SupplierState"
            };
            // The service returns a page of data and a total. Both are copied into a
            // DataSourceResult, the shape a Kendo grid reads, where Total drives the pager
            // independently of the rows in Data.
            var result = await this._serviceSupplier.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, list));
            var dataSource = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total
            };

            // This action has no try/catch, so any error from option building or the service
            // leaves the action unhandled.
            return Json(dataSource);
        }

        [HttpPost]
        public async Task<IActionResult> ReadViewSupplier([DataSourceRequest]DataSourceRequest request)
        {
            var list = new List<string> {
                "SupplierName",
                "SupplierTIN"
            };
            // This passes true as the state flag and false as the last argument.
            // GetListCompanySupplierPendding sends the same field names but false as the state
            // flag, so the two grids differ only in that flag.
            var result = await this._companySupplierService.GetCompanySupplierByState(auditLog,true, _GridInfraestructure.CreateOptionsFromRequest(request, list), false);
            var dataSource = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total
            };
            
            return Json(dataSource);
        }

        #endregion
        #region "Proveedor Sistema"
        /// <summary>
        /// Visible binds from the route as a bool, as in SupplierSystem/Supplier/{guid}/true, and
        /// becomes SubTabVisible on the model.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> Supplier(Guid Id,bool Visible)
        {
            try
            {
                CompanySupplierViewModel model = new CompanySupplierViewModel();
                model.Identifier = Id;
                model.SubTabVisible = Visible;
                // Loads the company-supplier record by Id. If the result or its Supplier is null,
                // the field copies below throw NullReferenceException, which the general catch
                // turns into status 500.
                var data = await this._companySupplierService.Get(auditLog, Id);
                var company = data;
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.ProviderSystemView, null);
                // A fresh domain model is built, and only the listed fields are copied into it, so
                // the view receives the state and selected supplier data rather than the whole
                // service object.
                model.Domain = new CompanySupplierModel();
                model.Domain.CompanySupplierID = company.CompanySupplierID;
                model.Domain.CompanySupplierState = company.CompanySupplierState;
                model.Domain.Supplier = new Core.Domain.Supplier.Supplier<Guid>();
                model.Domain.Supplier.SupplierName = company.Supplier.SupplierName;
                model.Domain.Supplier.SupplierTIN = company.Supplier.SupplierTIN;
                model.Domain.Supplier.SupplierFundationDate = company.Supplier.SupplierFundationDate;
                model.Domain.Supplier.SupplierTrayectory = company.Supplier.SupplierTrayectory;
                model.Domain.Supplier.SupplierFundationDate = company.Supplier.SupplierFundationDate;
                model.Domain.Supplier.SalesExperience = company.Supplier.SalesExperience;
                model.Domain.Supplier.SupplierEmployeesNumber = company.Supplier.SupplierEmployeesNumber;
                model.Domain.Supplier.Acknowledgment = company.Supplier.Acknowledgment;
                model.Domain.Supplier.SupplierNegotiableRates = company.Supplier.SupplierNegotiableRates;
                model.Domain.Supplier.SupplierDeadlinesFlexibility = company.Supplier.SupplierDeadlinesFlexibility;
                model.Domain.Supplier.SupplierChangeQuantityFlexibility = company.Supplier.SupplierChangeQuantityFlexibility;
                // This is a partial view, so only the tab's markup is returned, without the site
                // layout.
                return PartialView(model);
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
        /// The model is bound from a JSON body, and its Domain is passed to Update with the audit
        /// log as it currently stands; this action makes no SetValues call. The posted model is
        /// echoed back. Only the general catch exists, so a service fault also becomes status 500.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> CompanySupplierApprove([FromBody]CompanySupplierViewModel model)
        {
            try
            {
                await this._companySupplierService.Update(auditLog, model.Domain);
                return Json(model);
            }
            catch (Exception ex)
            {

                return StatusCode(500, ex);
            }

        }
        #endregion
        #region "categoria"

        /// <summary>
        /// The route Id is used both as Identifier and as SupplierID. Domain and its Category are
        /// created empty so that they are not null when the view reads them.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> SupplierCategory(Guid Id, bool Visible)
        {
            try
            {
                SupplierCategoryViewModel model = new SupplierCategoryViewModel();
                model.Identifier = Id;
                model.SupplierID = Id;
                model.SubTabVisible = Visible;
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.CategoryProvider, null);
                model.Domain = new SupplierCategoryModel();
                model.Domain.Category = new Core.Domain.IFF.Category<Guid>();
                return PartialView(model);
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
        /// This action has no HTTP verb attribute. It renders the category grid partial with the
        /// membership for CategoryProviderGrid.
        /// </summary>
        public async Task<IActionResult> CategoryGrid(Guid Id)
        {
            try
            {
                SupplierCategoryViewModel model = new SupplierCategoryViewModel();
                model.Identifier = Id;
                model.SupplierID = Id;
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.CategoryProviderGrid, null);

                return PartialView(model);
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

        [HttpPost]
        public async Task<IActionResult> ReadCategory([DataSourceRequest]DataSourceRequest request, string itemId)
        {
            var list = new List<string> {
                "CategoryName"
            };
            // itemId carries the supplier's Guid as a string. Guid.Parse throws on null or a bad
            // format, and nothing here catches it.
            var idsupplier = Guid.Parse(itemId);

            // Rows are filtered by the supplier id and paged through options built with
            // CategoryName as the only field name.
            var result = await this._serviceSupplierCategory.GetListPaginadoById(idsupplier, _GridInfraestructure.CreateOptionsFromRequest(request, list));
            var dataSource = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total
            };

            return Json(dataSource);
        }

        [HttpPost]
        public async Task<IActionResult> AddCategory([FromBody]SupplierCategoryViewModel model)
        {
            // The client posts flat SupplierID and CategoryID values, which become reference
            // objects on Domain. This runs before the try, so a body without Domain throws outside
            // the catches.
            model.Domain.Supplier = new Core.Domain.Supplier.Supplier<Guid>
            {
                SupplierID = model.SupplierID
            };

            model.Domain.Category = new Core.Domain.IFF.Category<Guid>
            {
                CategoryID = model.CategoryID
            };
            try
            {
                // Only a model whose SupplierCategoryID is Guid.Empty is added. A model that
                // already has an ID comes back unchanged, and no service is called.
                if (model.Domain.SupplierCategoryID == Guid.Empty)
                {
                    // SetValues must come before Add, so that the audit log handed to the service
                    // names SupplierCategory, Add, the Business fact and the user's email.
                    this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.SupplierCategory, Core.Audit.Action.Add, Core.Audit.Fact.Business, this.User.GetADUserEmail());
                    var category = await this._serviceSupplierCategory.Add(this.auditLog, model.Domain);
                    // The key produced by Add is written back. For example, a post with an empty
                    // ID returns JSON whose Domain.SupplierCategoryID is the new row's Guid.
                    model.Domain.SupplierCategoryID = category.SupplierCategoryID;
                }

                return Json(model);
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

        [HttpPost]
        public async Task<IActionResult> DeleteCategory(Guid ID)
        {
            // A stub that carries only the ID is enough for Delete here. There is no try/catch,
            // and the literal string OK is returned as JSON on success.
            var category = new Core.Domain.Supplier.SupplierCategory<Guid> { SupplierCategoryID = ID };
            this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.SupplierCategory, Core.Audit.Action.Delete, Core.Audit.Fact.Business, this.User.GetADUserEmail());
            await this._serviceSupplierCategory.Delete(this.auditLog, category);

            return Json("OK");
        }
        #endregion

        #region "Certification"

        /// <summary>
        /// This is the certification tab: it uses the same Identifier/SupplierID/SubTabVisible
        /// setup as the category tab, with the membership for CertificationProviders.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> IndexCertification(Guid Id, bool Visible)
        {
            try
            {
                SupplierCertificationViewModel model = new SupplierCertificationViewModel();
                model.Identifier = Id;
                model.SupplierID = Id;
                model.SubTabVisible = Visible;

                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.CertificationProviders, null);
                return PartialView(model);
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
        /// This action has no verb attribute. It renders the certification grid partial for
        /// supplier Id.
        /// </summary>
        public async Task<IActionResult> CertificationGrid(Guid Id)
        {
            try
            {
                SupplierCertificationViewModel model = new SupplierCertificationViewModel();
                model.Identifier = Id;
                model.SupplierID = Id;
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.CertificationProvidersGrid, null);
                return PartialView(model);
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

        [HttpPost]
        public async Task<IActionResult> GetListCertification([DataSourceRequest]DataSourceRequest request, string itemId)
        {
            var list = new List<string> {
                "CertificationName",
                "SupplierCertificationValidity"
            };
            // This follows the same parse as ReadCategory. A null or bad itemId throws before the
            // certification service is queried.
            var idsupplier = Guid.Parse(itemId);
            // Paging options are built with the certification name and validity as field names.
            var result = await this._serviceSupplierCertification.GetListPaginadoById(idsupplier, _GridInfraestructure.CreateOptionsFromRequest(request, list));
            var dataSource = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total
            };

            return Json(dataSource);
        }

        /// <summary>
        /// This is the empty form for a new certification: Domain carries only the supplier
        /// reference. No SupplierCertificationID is set, and the POST overload adds the record when
        /// that ID arrives as Guid.Empty.
        /// </summary>
        public async Task<IActionResult> SupplierCertification(Guid Id)
        {
            try
            {
                SupplierCertificationViewModel modelCerti = new SupplierCertificationViewModel();
                modelCerti.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.CertificationProvidersDetail, null);
                modelCerti.Domain = new SupplierCertificationModel
                {
                    Supplier = new Core.Domain.Supplier.Supplier<Guid> { SupplierID = Id }
                };
                return PartialView(modelCerti);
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
        /// This is the edit form, routed as SupplierCertification/{Id}/{IdCertification}, where Id
        /// is the supplier and IdCertification the stored row.
        /// </summary>
        [Microsoft.AspNetCore.Mvc.HttpGetAttribute("[controller]/[action]/{Id}/{IdCertification}")]
        public async Task<IActionResult> SupplierCertification(Guid Id, Guid IdCertification)
        {
            try
            {
                // If Get returns null, reading its fields below throws, and the general catch
                // returns status 500.
                var domain = await this._serviceSupplierCertification.Get(IdCertification);
                SupplierCertificationViewModel model = new SupplierCertificationViewModel();
                model.SupplierID = Id;
                SupplierCertificationViewModel modelCerti = new SupplierCertificationViewModel();
                modelCerti.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.CertificationProvidersDetail, null);
                // The supplier reference is rebuilt from the route Id. The certification's own ID,
                // Certification and validity come from the stored row, so the POST sees a
                // non-empty ID and updates the row.
                modelCerti.Domain = new SupplierCertificationModel
                {
                    SupplierCertificationID = domain.SupplierCertificationID,
                    Supplier = new Core.Domain.Supplier.Supplier<Guid> { SupplierID = Id },
                    Certification = domain.Certification,
                    SupplierCertificationValidity = domain.SupplierCertificationValidity
                };
                return PartialView(modelCerti);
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

        [HttpPost]
        public async Task<IActionResult> SupplierCertification([FromBody]SupplierCertificationViewModel model)
        {
            // The flat SupplierID and CertificationID become references before the try, so a body
            // without Domain fails outside the catches.
            model.Domain.Supplier = new Core.Domain.Supplier.Supplier<Guid>
            {
                SupplierID = model.SupplierID
            };

            model.Domain.Certification = new Core.Domain.IFF.Certification<Guid>
            {
                CertificationID = model.CertificationID
            };
            try
            {
                // With an invalid ModelState, neither Add nor Update runs, yet the model is still
                // echoed as JSON with status 200.
                if (ModelState.IsValid)
                {
                    // An empty ID means a new row: Add runs and the returned key is written back.
                    // Any other ID goes to Update.
                    if (model.Domain.SupplierCertificationID == Guid.Empty)
                    {
                        this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.SupplierCertification, Core.Audit.Action.Add, Core.Audit.Fact.Business, this.User.GetADUserEmail());
                        var certificacion = await this._serviceSupplierCertification.Add(this.auditLog, model.Domain);
                        model.Domain.SupplierCertificationID = certificacion.SupplierCertificationID;
                    }
                    else
                    {
                        // The audit log is re-stamped with the Update action, so the entry does
                        // not keep Add or Delete from an earlier call on this instance.
                        this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.SupplierCertification, Core.Audit.Action.Update, Core.Audit.Fact.Business, this.User.GetADUserEmail());
                        await this._serviceSupplierCertification.Update(this.auditLog, model.Domain);
                    }
                }
                return Json(model);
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

        [HttpPost]
        public async Task<IActionResult> DeleteCertification(Guid ID)
        {
            // A stub with only the ID is passed, after the audit log is set to Delete. There is no
            // try/catch, and the string OK is returned on success.
            var certification = new Core.Domain.Supplier.SupplierCertification<Guid> { SupplierCertificationID = ID };
            this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.SupplierCertification, Core.Audit.Action.Delete, Core.Audit.Fact.Business, this.User.GetADUserEmail());
            await this._serviceSupplierCertification.Delete(this.auditLog, certification);
            return Json("OK");
        }
        #endregion

        #region "Contacto"

        /// <summary>
        /// This is the contacts tab, with the same setup as the other tabs and the membership for
        /// ContactProvider.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> IndexContacts(Guid Id, bool Visible)
        {
            try
            {
                SupplierContactViewModel model = new SupplierContactViewModel();
                model.Identifier = Id;
                model.SupplierID = Id;
                model.SubTabVisible = Visible;
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.ContactProvider, null);
                return PartialView(model);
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
        /// The contacts grid partial for supplier Id, with the membership for ContactProviderGrid.
        /// </summary>
        public async Task<IActionResult> ContactsGrid(Guid Id)
        {
            try
            {
                SupplierContactViewModel model = new SupplierContactViewModel();
                model.Identifier = Id;
                model.SupplierID = Id;
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.ContactProviderGrid, null);
                return PartialView(model);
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

        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest]DataSourceRequest request, string itemId)
        {
            // The contact grid's field names. The spellings must match the names used on the grid
            // and service side, since the strings are passed through as they are.
            var list = new List<string> {
                "SupplierContactAdress",
                "SupplierContactDecripcion",
                "SupplierContactNumber",
                "ContactTypeName"
            };
            // A null or malformed itemId throws here, outside any try.
            var idsupplier = Guid.Parse(itemId);
            var result = await this._serviceSupplierContact.GetListPaginadoById(idsupplier, _GridInfraestructure.CreateOptionsFromRequest(request, list));
            var dataSource = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total
            };

            return Json(dataSource);
        }

        /// <summary>
        /// The new-contact form. On this model the supplier reference is held in a property named
        /// SupplierID whose type is a Supplier object.
        /// </summary>
        public async Task<IActionResult> SupplierContact(Guid Id)
        {
            try
            {
                SupplierContactViewModel modelContact = new SupplierContactViewModel();
                modelContact.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.ContactProviderDetail, null);
                modelContact.Domain = new SupplierContactModel
                {
                    SupplierID = new Core.Domain.Supplier.Supplier<Guid> { SupplierID = Id }
                };
                return PartialView(modelContact);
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

        [HttpGet("[controller]/[action]/{Id}/{IdContact}")]
        public async Task<IActionResult> SupplierContact(Guid Id, Guid IdContact)
        {
            try
            {
                // Loads the contact by IdContact. A null result makes the field copies throw,
                // which becomes status 500.
                var domain = await this._serviceSupplierContact.Get(IdContact);
                SupplierContactViewModel model = new SupplierContactViewModel();
                model.SupplierID = Id;
                SupplierContactViewModel modelContact = new SupplierContactViewModel();
                modelContact.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.ContactProviderDetail, null);
                // Every contact field shown on the form is copied from the stored row. The
                // supplier reference comes from the route Id rather than from the stored row.
                modelContact.Domain = new SupplierContactModel
                {
                    SupplierContactID = domain.SupplierContactID,
                    SupplierID = new Core.Domain.Supplier.Supplier<Guid> { SupplierID = Id },
                    ContactType = domain.ContactType,
                    SupplierContactDecripcion = domain.SupplierContactDecripcion,
                    SupplierContactNumber = domain.SupplierContactNumber,
                    SupplierContactAdress = domain.SupplierContactAdress,
                    SupplierContactPrincipal = domain.SupplierContactPrincipal
                };
                return PartialView(modelContact);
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

        [HttpPost]
        public async Task<IActionResult> SupplierContact([FromBody]SupplierContactViewModel model)
        {
            // ContactTypeID posted flat becomes a ContactType reference, and SupplierID becomes
            // the Supplier object. Both assignments happen before the try.
            model.Domain.SupplierID = new Core.Domain.Supplier.Supplier<Guid>
            {
                SupplierID = model.SupplierID
            };

            model.Domain.ContactType = new Core.Domain.IFF.ContactType<Guid>
            {
                ContactTypeID = model.ContactTypeID
            };
            try
            {
                // Unlike the certification and address saves, this action does not check
                // ModelState. Whether it adds or updates depends only on whether SupplierContactID
                // is empty.
                if (model.Domain.SupplierContactID == Guid.Empty)
                {
                    this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.SupplierContact, Core.Audit.Action.Add, Core.Audit.Fact.Business, this.User.GetADUserEmail());
                    var contact = await this._serviceSupplierContact.Add(this.auditLog,model.Domain);
                    // The new key is returned to the client inside the echoed model.
                    model.Domain.SupplierContactID = contact.SupplierContactID;
                }
                else
                {
                    this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.SupplierContact, Core.Audit.Action.Update, Core.Audit.Fact.Business, this.User.GetADUserEmail());
                    await this._serviceSupplierContact.Update(this.auditLog,model.Domain);
                }
                return Json(model);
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

        [HttpPost]
        public async Task<IActionResult> DeleteContact(Guid ID)
        {
            // Unlike the other deletes, this loads the stored contact first and hands that full
            // entity to Delete. Errors in either call are not caught here.
            var domain = await this._serviceSupplierContact.Get(ID);
            this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.SupplierContact, Core.Audit.Action.Delete, Core.Audit.Fact.Business, this.User.GetADUserEmail());
            await this._serviceSupplierContact.Delete(this.auditLog, domain);
            return Json("OK");
        }
        #endregion

        #region "Dirección"

        /// <summary>
        /// This is the address tab, with the same setup as the other tabs and the membership for
        /// AddressProvider.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> IndexAddress(Guid Id, bool Visible)
        {
            try
            {
                SupplierAddressViewModel model = new SupplierAddressViewModel();
                model.Identifier = Id;
                model.SupplierID = Id;
                model.SubTabVisible = Visible;
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.AddressProvider, null);
                return PartialView(model);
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

        [HttpPost]
        public async Task<IActionResult> DeleteAddress(Guid ID)
        {
            // A stub with only the ID is passed to Delete. The audit entity constant used here is
            // spelled SupplierAdress, and the address saves use the same constant.
            var domain = new Core.Domain.Supplier.SupplierAddress<Guid> { SupplierAddressID = ID };
            this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.SupplierAdress, Core.Audit.Action.Delete, Core.Audit.Fact.Business, this.User.GetADUserEmail());

            await this._serviceSupplierAddress.Delete(this.auditLog, domain);
            return Json("OK");
        }

        /// <summary>
        /// The address grid partial for supplier Id, with the membership for AddressProviderGrid.
        /// </summary>
        public async Task<IActionResult> AddressGrid(Guid Id)
        {
            try
            {
                SupplierAddressViewModel model = new SupplierAddressViewModel();
                model.Identifier = Id;
                model.SupplierID = Id;
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.AddressProviderGrid, null);
                return PartialView(model);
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

        [HttpPost]
        public async Task<IActionResult> GetListAddress([DataSourceRequest]DataSourceRequest request, string itemId)
        {
            // The address grid's field names, passed to CreateOptionsFromRequest as they are.
            var list = new List<string> {
                "SupplierAddressDescription",
                "AddressNumber",
                "PurposeName",
                "PostalCode"
            };
            // A null or malformed itemId throws here, outside any try.
            var idsupplier = Guid.Parse(itemId);
            var result = await this._serviceSupplierAddress.GetListPaginadoById(idsupplier, _GridInfraestructure.CreateOptionsFromRequest(request, list));
            var dataSource = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total
            };

            return Json(dataSource);
        }

        /// <summary>
        /// The new-address form, whose Domain holds only the supplier reference.
        /// </summary>
        public async Task<IActionResult> SupplierAddress(Guid Id)
        {
            try
            {
                SupplierAddressViewModel modelAddress = new SupplierAddressViewModel();
                modelAddress.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.AddressProviderDetail, null);
                modelAddress.Domain = new SupplierAddressModel
                {
                    Supplier = new Core.Domain.Supplier.Supplier<Guid> { SupplierID = Id }
                };
                return PartialView(modelAddress);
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

        [Microsoft.AspNetCore.Mvc.HttpGetAttribute("[controller]/[action]/{Id}/{IdAddress}")]
        public async Task<IActionResult> SupplierAddress(Guid Id, Guid IdAddress)
        {
            try
            {
                // Loads the address by IdAddress. A null result makes the copies below throw,
                // which becomes status 500.
                var domain = await this._serviceSupplierAddress.Get(IdAddress);
                var supplier = new SupplierAddressViewModel();
                supplier.SupplierID = Id;
                SupplierAddressViewModel modelAddress = new SupplierAddressViewModel();
                modelAddress.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.AddressProviderDetail, null);
                // The stored row supplies description, number, postal code, the two principal
                // flags, Purpose and City. The supplier comes from the route Id.
                modelAddress.Domain = new SupplierAddressModel
                {
                    SupplierAddressID = domain.SupplierAddressID,
                    Supplier = new Core.Domain.Supplier.Supplier<Guid> { SupplierID = Id },
                    SupplierAddressDescription = domain.SupplierAddressDescription,
                    AddressNumber = domain.AddressNumber,
                    PostalCode = domain.PostalCode,
                    SupplierAddressPrincipal = domain.SupplierAddressPrincipal,
                    PrincipalForContry = domain.PrincipalForContry,
                    Purpose=domain.Purpose,
                    City=domain.City
                };
                return PartialView(modelAddress);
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

        [HttpPost]
        public async Task<IActionResult> SupplierAddress([FromBody]SupplierAddressViewModel model)
        {
            // Three references are rebuilt from flat values: Supplier from SupplierID, Purpose
            // from PurposeID, and City from CityIDAddress. This happens before the try.
            model.Domain.Supplier = new Core.Domain.Supplier.Supplier<Guid>
            {
                SupplierID = model.SupplierID
            };
            model.Domain.Purpose = new Core.Domain.IFF.AdressPurpose<Guid>
            {
                PurposeID = model.PurposeID
            };
            model.Domain.City = new Core.Domain.IFF.City<Guid>
            {
                CityID = model.CityIDAddress
            };
            try
            {
                // An invalid ModelState skips both branches, and the unchanged model is returned
                // with status 200.
                if (ModelState.IsValid)
                {
                    // An empty SupplierAddressID adds the row and writes its new key back. Any
                    // other value updates the existing row.
                    if (model.Domain.SupplierAddressID == Guid.Empty)
                    {
                        this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.SupplierAdress, Core.Audit.Action.Add, Core.Audit.Fact.Business, this.User.GetADUserEmail());
                        var adress = await this._serviceSupplierAddress.Add(this.auditLog, model.Domain);
                        model.Domain.SupplierAddressID = adress.SupplierAddressID;
                    }
                    else
                    {
                        this.auditLog.SetValues(this.auditLog, Core.Audit.Entity.SupplierAdress, Core.Audit.Action.Update, Core.Audit.Fact.Business, this.User.GetADUserEmail());
                        await this._serviceSupplierAddress.Update(this.auditLog, model.Domain);
                    }
                }
                return Json(model);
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

        #endregion
        #region "Approvals"

        /// <summary>
        /// There is no route template, so Id is bound from the query string or other route values
        /// rather than from a path segment.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> SupplierApprove(Guid Id)
        {
            try
            {
                CompanySupplierViewModel model = new CompanySupplierViewModel();
                model.Identifier = Id;
                // Loads the company-supplier record. A null record or a null Supplier makes the
                // copies below throw, which becomes status 500.
                var data = await this._companySupplierService.Get(auditLog,Id);
                var supplier = data;
                var supplierApprove = new Core.Domain.Supplier.Supplier<Guid>();
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.ApprovalSuppliers, null);
                model.Domain = new CompanySupplierModel();
                model.Domain.CompanySupplierID = supplier.CompanySupplierID;
                model.Domain.CompanySupplierState = supplier.CompanySupplierState;
                // The stored state is copied and then overwritten with true, so the model handed
                // to the view always has the state true, whatever value is stored.
                model.Domain.CompanySupplierState = true;
                model.Domain.CompanySupplierID = supplier.CompanySupplierID;
                // Only the name and TIN are copied into a new Supplier. Other supplier fields stay
                // at their defaults on this model.
                supplierApprove.SupplierName = supplier.Supplier.SupplierName;
                supplierApprove.SupplierTIN = supplier.Supplier.SupplierTIN;
                model.Domain.Supplier = supplierApprove;
                return PartialView(model);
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
        /// The approval grid partial, which has no Id and carries only the membership for
        /// ApprovalSuppliersGrid.
        /// </summary>
        public async Task<IActionResult> ApprovalGrid()
        {
            try
            {
                CompanySupplierViewModel model = new CompanySupplierViewModel();
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.ApprovalSuppliersGrid, null);
                return PartialView(model);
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
        [HttpPost]
        public async Task<IActionResult> GetListCompanySupplierPendding([DataSourceRequest]DataSourceRequest request)
        {
            var list = new List<string> {
                "SupplierName",
                "SupplierTIN"
            };
            // False is the state flag for this list. ReadViewSupplier uses true with the same
            // field names.
            var pendding = false;
            var result = await this._companySupplierService.GetCompanySupplierByState(auditLog, pendding, _GridInfraestructure.CreateOptionsFromRequest(request, list),false);
            var dataSource = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total
            };

            return Json(dataSource);
        }
        [HttpPost]
        public async Task<IActionResult> GetListSupplierPendding([DataSourceRequest]DataSourceRequest request)
        {
            var pendding = false;
            // No grid options are built here, and null goes to the service, so the request's
            // paging and sort are not passed on.
            var result = await this._companySupplierService.GetCompanySupplierByState(auditLog, pendding, null, false);
            var getSupplier = result;
            List<Core.Domain.Supplier.Supplier<Guid>> supplierReturn = new List<Core.Domain.Supplier.Supplier<Guid>>();
            // When the service returns null Data, the list stays empty and the result is Total 0.
            if (getSupplier.Data!=null)
            {
                foreach (var supplier in getSupplier.Data)
                {
                    // Each company-supplier row is reduced to a new Supplier holding only name,
                    // TIN and SupplierID.
                    Core.Domain.Supplier.Supplier<Guid> supplierResult = new Core.Domain.Supplier.Supplier<Guid>();
                    supplierResult.SupplierName = supplier.Supplier.SupplierName;
                    supplierResult.SupplierTIN = supplier.Supplier.SupplierTIN;
                    supplierResult.SupplierID = supplier.Supplier.SupplierID;
                    supplierReturn.Add(supplierResult);
                }
            }

            // Total is the number of rows projected here, not a figure from the service. For
            // example, four returned records give Total 4.
            var dataSource = new DataSourceResult
            {
                Data = supplierReturn,
                Total = supplierReturn.Count
            };

            return Json(dataSource);
        }
        #endregion

        /// <summary>
        /// The full supplier list page, with the membership for ProviderSystemList.
        /// </summary>
        public async Task<IActionResult> ViewSupplier()
        {
            try
            {
                CompanySupplierViewModel model = new CompanySupplierViewModel();
                model.MemberShip = await this._serviceMemberShip.GetInformation(this.auditLog, this.User.GetADUserRole(), Core.Data.Modulos.AdminSuppliers, Core.Data.Vistas.ProviderSystemList, null);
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
        /// This renders an empty SupplierViewModel. It makes no service calls and attaches no
        /// membership.
        /// </summary>
        public IActionResult ViewSupplierCreate()
        {
            SupplierViewModel model = new SupplierViewModel();
            return View(model);
        }

        public async Task<IActionResult> GetFormula()
        {
            // The stored formula's Formulation text goes to the view through ViewData under the
            // key formulaProvider. A null result from GetFormula throws here, with no catch.
            var fomula = await this._serviceSupplier.GetFormula();
            ViewData["formulaProvider"] = fomula.Formulation;
            return View();
        }

        /// <summary>
        /// formula is read from the posted form field of that name.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> SaveFormula([FromForm]string formula)
        {
            // Null or an exact empty string gets 400 with the text Sin formula. A whitespace-only
            // value such as a single space passes the check and is saved.
            if (formula == null || formula == string.Empty)
            {
                return BadRequest("Sin formula");
            }

            await this._serviceSupplier.SaveFormula(formula);

            // Success returns 200 with no body.
            return Ok();
        }
    }
}
