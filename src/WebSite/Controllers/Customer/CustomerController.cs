/*
 * Serves the customer screens of a web admin site: pages and partial views for a customer, its
 * addresses and its contacts, plus JSON endpoints that save, delete and page them through the
 * injected services. Each view action builds a view model, fills its MemberShip from the role
 * service, and returns a view or partial view. The role service is called with the signed-in
 * user's AD role, the BusinessPartner module and a view key specific to that screen. Save actions
 * turn the flat IDs posted by the form back into reference objects. An ID equal to Guid.Empty
 * selects create, and any other ID selects update. Every service call receives the single auditLog
 * built in the constructor, and each write first stamps it with entity, action and user email.
 * Grid endpoints pass Kendo requests through GridInfraestructure with a fixed column list and wrap
 * the service's GridResult in a DataSourceResult.
 */
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using WebSite.Models.Extender;
using Core = Galsavel.Milefen.Core;

namespace WebSite.Controllers.Customer
{
    public class CustomerController : BaseController
    {

        #region Private Fields Services
        /// <summary>
        /// Injected services. The customer service handles customer records, the address and
        /// contact services handle the child records, and _serviceMemberShip supplies the
        /// MemberShip object that every view model carries.
        /// </summary>
        private ICustomerService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private ICustomerContactService _serviceCustomerContact;
        private ICustomerAddressService _serviceCustomerAddress;
        #endregion // End Private Fields Services

        #region Private Fields

        /// <summary>
        /// Created here rather than injected. It turns a Kendo DataSourceRequest plus the allowed
        /// column names into the options object the services' paged queries take.
        /// </summary>
        private readonly GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// One audit object per controller instance, passed to reads and writes alike. Write
        /// actions overwrite its entity, action and user with SetValues just before the service
        /// call, so the values always describe the operation in progress.
        /// </summary>
        private Core.Audit.AuditLog auditLog;
        private AzureAdOptions azureAdOptions;

        #endregion

        #region Constructor
        /// <summary>
        /// Guid.Parse throws if CompanyID is null or not a GUID. Construction then fails, and no
        /// action of this controller can run until the configuration is corrected.
        /// </summary>
        public CustomerController(ICustomerService service, IDomainObjectRoleService serviceMemberShip, ICustomerAddressService serviceCustomerAddress, ICustomerContactService serviceCustomerContact, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _serviceCustomerAddress = serviceCustomerAddress;
            _serviceCustomerContact = serviceCustomerContact;
            _GridInfraestructure = new GridInfraestructure();

            // The options value is read once. Only CompanyID is used, to seed auditLog below.
            azureAdOptions = _AzureAdOptions.Value;
            auditLog = new Core.Audit.AuditLog()
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = Core.Audit.App.Milefen
            };

        }
        #endregion

        #region Public Actions

        /// <summary>
        /// Saves a customer posted as JSON and returns the model, with its ID filled in after a
        /// create.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> CustomerPost([FromBody] CustomerViewModel model)
        {
            // The form posts the sector and integration mode as plain IDs. These two lines wrap
            // them in reference objects holding only the ID, which is the shape the service
            // expects. They run before the try, so an exception here is not turned into a 500 or
            // 505 by the handlers below.
            model.Domain.CorporateSector = new Core.Domain.IFF.CorporateSector<Guid>() { CorporateSectorID = model.CorporateSectorID };
            model.Domain.IntegrationMode = new Core.Domain.IFF.IntegrationMode<Guid>() { IntegrationModeID = model.IntegrationModeID };

            try
            {

                if (ModelState.IsValid)
                {

                    // Guid.Empty marks a customer not yet stored. Add returns the stored entity,
                    // and its generated ID is copied into both Domain.CustomerID and Identifier. A
                    // later post of the same model then takes the Update branch instead of
                    // creating a second record.
                    if (model.Domain.CustomerID == Guid.Empty)
                    {

                        // SetValues is given the same auditLog it is called on. It must run before
                        // Add so the audit entry records Create and the current user's email.
                        auditLog.SetValues(auditLog, Core.Audit.Entity.Customer, Core.Audit.Action.Create, Core.Audit.Fact.Default, User.GetADUserEmail());
                        var _domain = await _service.Add(auditLog, (Core.Domain.Customer.Customer<Guid>)model.Domain);
                        model.Domain.CustomerID = _domain.CustomerID;
                        model.Identifier = _domain.CustomerID;

                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Core.Audit.Entity.Customer, Core.Audit.Action.Update, Core.Audit.Fact.Default, User.GetADUserEmail());
                        // The result of Update is not read. The posted model is returned as it
                        // came in.
                        await _service.Update(auditLog, (Core.Domain.Customer.Customer<Guid>)model.Domain);

                    }
                    return Json(model);
                }
                else
                {
                    // Returns 400 with the validation errors from ModelState, and nothing is
                    // saved.
                    return BadRequest(ModelState);
                }

            }
            catch (FaultException<ExceptionDetail> Faultx)
            {

                // Service faults are reported as status 505 and any other exception as 500, both
                // with the message as body. The same pair of handlers recurs in most actions
                // below.
                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {

                return StatusCode(500, x.Message);
            }
        }

        /// <summary>
        /// Renders the customer edit form as a partial view. It treats a returned customer whose
        /// CustomerID is Guid.Empty as "no such customer" and shows an empty form.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> CustomerGet(Guid Id)
        {

            var Customer = await _service.Get(auditLog, Id);

            // The view key Customer selects which MemberShip information the form receives. Each
            // action below passes its own key.
            var _user = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.BusinessPartner, Core.Data.Vistas.Customer);

            if (Customer.CustomerID == Guid.Empty)
            {

                // Empty form: strings are blank, and the sector and mode are new empty objects
                // with both flat IDs set to Guid.Empty. CustomerState and the integration URI are
                // still copied from whatever object the service returned.
                return PartialView(new CustomerViewModel { MemberShip = _user, Domain = new CustomerModel { CustomerID = Guid.Empty, CustomerTINNumber = string.Empty, CustomerName = string.Empty, CorporateSector = new CorporateSector<Guid>(), CustomerState = Customer.CustomerState, IntegrationMode = new IntegrationMode<Guid>(), CustomerViePlatformIntegrationURI = Customer.CustomerViePlatformIntegrationURI }, CorporateSectorID = Guid.Empty, IntegrationModeID = Guid.Empty });
            }
            else
            {

                // Existing customer: fields are copied, and the sector and mode IDs are lifted
                // into CorporateSectorID and IntegrationModeID, the fields the form binds to.
                // CustomerPost turns them back into objects. A null CorporateSector or
                // IntegrationMode on the result would throw here, and this action has no try.
                return PartialView(new CustomerViewModel { MemberShip = _user, Domain = new CustomerModel { CustomerID = Customer.CustomerID, CustomerTINNumber = Customer.CustomerTINNumber, CustomerName = Customer.CustomerName, CorporateSector = Customer.CorporateSector, CustomerState = Customer.CustomerState, IntegrationMode = Customer.IntegrationMode, CustomerViePlatformIntegrationURI = Customer.CustomerViePlatformIntegrationURI }, CorporateSectorID = Customer.CorporateSector.CorporateSectorID, IntegrationModeID = Customer.IntegrationMode.IntegrationModeID });
            }

        }

        /// <summary>
        /// Full page, not a partial. It loads no customer data, only the ID and the MemberShip for
        /// the CustomerPath view key.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> ViewCustomer(Guid Id)
        {
            try
            {
                var item = new CustomerViewModel();

                item.Identifier = Id;

                var _user = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.BusinessPartner, Core.Data.Vistas.CustomerPath);

                item.MemberShip = _user;

                return View(item);

            }
            catch (FaultException<ExceptionDetail> Faultx)
            {

                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {

                return StatusCode(500, x.Message);
            }
        }

        /// <summary>
        /// Same shape as ViewCustomer, but uses the ShipsTakingSupervision view key.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Index(Guid Id)
        {
            try
            {

                var item = new CustomerViewModel();

                item.Identifier = Id;

                var _user = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.BusinessPartner, Core.Data.Vistas.ShipsTakingSupervision);

                item.MemberShip = _user;


                return View(item);


            }
            catch (FaultException<ExceptionDetail> Faultx)
            {

                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {

                return StatusCode(500, x.Message);
            }
        }

        /// <summary>
        /// Route example: Customer/CustomerRegister/{guid}/true puts true into SubTabVisible.
        /// Unlike CustomerGet, it does not check for Guid.Empty and copies the returned fields
        /// directly.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> CustomerRegister(Guid Id, bool Visible)
        {

            try
            {

                var item = new CustomerViewModel();

                item.Identifier = Id;

                var Customer = await _service.Get(auditLog, Id);

                var _user = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.BusinessPartner, Core.Data.Vistas.CustomerLegal);

                item.MemberShip = _user;
                item.SubTabVisible = Visible;

                item.Domain = new CustomerModel
                {
                    CustomerID = Customer.CustomerID,
                    CorporateSector = Customer.CorporateSector,
                    CustomerName = Customer.CustomerName,
                    CustomerState = Customer.CustomerState,
                    CustomerTINNumber = Customer.CustomerTINNumber,
                    CustomerViePlatformIntegrationURI = Customer.CustomerViePlatformIntegrationURI,
                    IntegrationMode = Customer.IntegrationMode

                };

                return PartialView(item);
            }
            catch (FaultException<ExceptionDetail> Faultx)
            {

                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {

                return StatusCode(500, x.Message);
            }

        }

        /// <summary>
        /// Grid data source for the customer list. Sorting and filtering are limited to the names
        /// in _columns, which include IntegrationModeName, a flattened name rather than a Customer
        /// property. Exceptions are not caught here.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> GetListCustomer([DataSourceRequest] DataSourceRequest request)
        {

            var _columns = new List<string> { "CustomerTINNumber", "CustomerName", "IntegrationModeName", "CustomerViePlatformIntegrationURI", "CustomerState" };

            GridResult<Core.Domain.Customer.Customer<Guid>> response = await _service.GetList(auditLog, _GridInfraestructure.CreateOptionsFromRequest(request, _columns));

            DataSourceResult _response = new DataSourceResult()
            {
                Data = response.Data,
                Total = response.Total
            };

            return Json(_response);

        }

        /// <summary>
        /// Deletes by ID alone. The entity sent to the service carries nothing but CustomerID. It
        /// returns the string "Ok" as JSON on success.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {

                var Customer = new Core.Domain.Customer.Customer<Guid>
                {
                    CustomerID = Id
                };


                auditLog.SetValues(auditLog, Core.Audit.Entity.Customer, Core.Audit.Action.Delete, Core.Audit.Fact.Default, User.GetADUserEmail());
                await _service.Delete(auditLog, Customer);

                return Json("Ok");
            }
            catch (FaultException<ExceptionDetail> Faultx)
            {
                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {
                return StatusCode(500, x.Message);
            }
        }

        /// <summary>
        /// Returns every address of the customer as a bare JSON array. It passes no grid options
        /// and drops the Total.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> GetCustomerAddress(Guid Id)
        {

            var _response = await _serviceCustomerAddress.GetListPaginadoById(auditLog, Id);

            return Json(_response.Data);

        }

        /// <summary>
        /// Blank address form for the customer Id. This overload has no route attribute, so it
        /// answers the conventional route. The two-ID overload is reached only through its
        /// attribute route, and the body overload only by POST.
        /// </summary>
        public async Task<IActionResult> CustomerAddress(Guid Id)
        {

            try
            {

                var _customerAddressViewModel = new CustomerAddressViewModel();

                var _user = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.BusinessPartner, Core.Data.Vistas.ShipsTakingSupervisionCustomerAddress);

                _customerAddressViewModel.MemberShip = _user;

                // Only the customer reference is set. The save action also rebuilds it from
                // model.CustomerID.
                _customerAddressViewModel.Domain = new CustomerAddressModel
                {
                    Customer = new Core.Domain.Customer.Customer<Guid>() { CustomerID = Id, }
                };

                return PartialView(_customerAddressViewModel);

            }
            catch (FaultException<ExceptionDetail> Faultx)
            {

                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {
                return StatusCode(500, x.Message);
            }




        }

        /// <summary>
        /// Edit form for an existing address. The address is loaded by IdAddress, but its customer
        /// reference is built from the route Id rather than from the loaded record.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{IdAddress}")]
        public async Task<IActionResult> CustomerAddress(Guid Id, Guid IdAddress)
        {
            try
            {

                var _Domain = await _serviceCustomerAddress.Get(auditLog, IdAddress);

                var _CustomerAddress = new CustomerAddressViewModel();

                var _user = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.BusinessPartner, Core.Data.Vistas.ShipsTakingSupervisionCustomerAddress);

                _CustomerAddress.MemberShip = _user;

                // Copies the address fields one by one. Any field not listed here reaches the form
                // at its default value.
                _CustomerAddress.Domain = new CustomerAddressModel
                {
                    CustomerAddressID = _Domain.CustomerAddressID,
                    Customer = new Core.Domain.Customer.Customer<Guid>() { CustomerID = Id, },
                    CustomerAddressDescription = _Domain.CustomerAddressDescription,
                    AddressNumber = _Domain.AddressNumber,
                    PostalCode = _Domain.PostalCode,
                    CustomerAddressPrincipal = _Domain.CustomerAddressPrincipal,
                    PrincipalForContry = _Domain.PrincipalForContry,
                    Purpose = _Domain.Purpose,
                    City = _Domain.City,

                };

                return PartialView(_CustomerAddress);


            }
            catch (FaultException<ExceptionDetail> Faultx)
            {

                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {
                return StatusCode(500, x.Message);
            }
        }

        /// <summary>
        /// Container for the address tab. Identifier and CustomerID both receive the customer ID,
        /// and Visible goes to SubTabVisible as in CustomerRegister.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> IndexAddress(Guid Id, bool Visible)
        {

            try
            {

                var _customerAddressViewModel = new CustomerAddressViewModel();


                _customerAddressViewModel.Identifier = Id;
                _customerAddressViewModel.CustomerID = Id;
                _customerAddressViewModel.SubTabVisible = Visible;

                var _user = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.BusinessPartner, Core.Data.Vistas.ShipsTakingSupervisionCustomerAddresses);

                _customerAddressViewModel.MemberShip = _user;

                return PartialView(_customerAddressViewModel);

            }
            catch (FaultException<ExceptionDetail> Faultx)
            {

                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {
                return StatusCode(500, x.Message);
            }
        }

        /// <summary>
        /// Deletes an address by ID. There is no try, so a service failure propagates out of the
        /// action. On success it returns "OK".
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> DeleteAddress(Guid ID)
        {

            var Customer = new Core.Domain.Customer.CustomerAddress<Guid>
            {
                CustomerAddressID = ID
            };


            // The audit entry is stamped with the CustomerAddress entity, not Customer.
            auditLog.SetValues(auditLog, Core.Audit.Entity.CustomerAddress, Core.Audit.Action.Delete, Core.Audit.Fact.Default, User.GetADUserEmail());
            await _serviceCustomerAddress.Delete(auditLog, Customer);

            return Json("OK");
        }

        /// <summary>
        /// Partial view hosting the address grid. It carries the customer ID that GetListAddress
        /// later receives as itemId.
        /// </summary>
        public async Task<IActionResult> AddressGrid(Guid Id)
        {
            try
            {

                var item = new CustomerAddressViewModel();

                item.Identifier = Id;
                item.CustomerID = Id;

                var _user = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.BusinessPartner, Core.Data.Vistas.CustomerAddresses);

                item.MemberShip = _user;

                return PartialView(item);

            }
            catch (FaultException<ExceptionDetail> Faultx)
            {

                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {
                return StatusCode(500, x.Message);
            }
        }

        /// <summary>
        /// Saves an address posted as JSON. As in CustomerPost, the flat CustomerID, PurposeID and
        /// CityIDAddress are first wrapped into reference objects.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> CustomerAddress([FromBody] CustomerAddressViewModel model)
        {
            model.Domain.Customer = new Core.Domain.Customer.Customer<Guid>() { CustomerID = model.CustomerID };
            model.Domain.Purpose = new Core.Domain.IFF.AdressPurpose<Guid>() { PurposeID = model.PurposeID };
            model.Domain.City = new Core.Domain.IFF.City<Guid>() { CityID = model.CityIDAddress };

            try
            {

                if (ModelState.IsValid)
                {

                    // Guid.Empty means create, and the new ID is written back so the returned
                    // model is now in edit state.
                    if (model.Domain.CustomerAddressID == Guid.Empty)
                    {

                        auditLog.SetValues(auditLog, Core.Audit.Entity.CustomerAddress, Core.Audit.Action.Create, Core.Audit.Fact.Default, User.GetADUserEmail());
                        var _domain = await _serviceCustomerAddress.Add(auditLog, (Core.Domain.Customer.CustomerAddress<Guid>)model.Domain);
                        model.Domain.CustomerAddressID = _domain.CustomerAddressID;

                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Core.Audit.Entity.CustomerAddress, Core.Audit.Action.Update, Core.Audit.Fact.Default, User.GetADUserEmail());
                        await _serviceCustomerAddress.Update(auditLog, (Core.Domain.Customer.CustomerAddress<Guid>)model.Domain);

                    }
                }
                // Reached both after a save and when ModelState is invalid. In the invalid case
                // nothing is stored and the posted model comes back with status 200.
                return Json(model);


            }
            catch (FaultException<ExceptionDetail> Faultx)
            {

                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {

                // General exceptions return the message as a JSON string with status 200. The
                // client therefore has to inspect the body to tell an error from a saved model.
                return Json(x.Message);
            }
        }

        /// <summary>
        /// Blank contact form. The domain's CustomerID property holds a Customer object rather than
        /// a Guid, and only its ID is set.
        /// </summary>
        public async Task<IActionResult> CustomerContact(Guid Id)
        {
            try
            {

                var item = new CustomerContactViewModel();

                var _user = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.BusinessPartner, Core.Data.Vistas.ShipsTakingSupervisionCustomerContact);

                item.MemberShip = _user;

                item.Domain = new CustomerContactModel()
                {
                    CustomerID = new Core.Domain.Customer.Customer<Guid>() { CustomerID = Id, }
                };

                return PartialView(item);

            }

            catch (FaultException<ExceptionDetail> Faultx)
            {
                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {

                return StatusCode(500, x.Message);
            }
        }

        /// <summary>
        /// Edit form for an existing contact, loaded by IdContact, with the customer reference
        /// taken from the route Id.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{IdContact}")]
        public async Task<IActionResult> CustomerContact(Guid Id, Guid IdContact)
        {
            try
            {
                var _Domain = await _serviceCustomerContact.Get(auditLog, IdContact);

                var _CustomerViewModel = new CustomerContactViewModel();

                var _user = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.BusinessPartner, Core.Data.Vistas.ShipsTakingSupervisionCustomerContact);

                _CustomerViewModel.MemberShip = _user;

                _CustomerViewModel.Domain = new CustomerContactModel
                {
                    CustomerContactID = _Domain.CustomerContactID,
                    CustomerID = new Core.Domain.Customer.Customer<Guid>() { CustomerID = Id, },
                    ContactType = _Domain.ContactType,
                    CustomerContactDecripcion = _Domain.CustomerContactDecripcion,
                    CustomerContactNumber = _Domain.CustomerContactNumber,
                    CustomerContactAdress = _Domain.CustomerContactAdress,
                    CustomerContactPrincipal = _Domain.CustomerContactPrincipal,
                };


                return PartialView(_CustomerViewModel);

            }
            catch (FaultException<ExceptionDetail> Faultx)
            {

                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {
                return StatusCode(500, x.Message);
            }
        }

        /// <summary>
        /// Container for the contacts tab, mirroring IndexAddress with the contacts view key.
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> IndexContacts(Guid Id, bool Visible)
        {

            try
            {

                var _customerContactViewModel = new CustomerContactViewModel();


                _customerContactViewModel.Identifier = Id;
                _customerContactViewModel.CustomerID = Id;
                _customerContactViewModel.SubTabVisible = Visible;



                var _user = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.BusinessPartner, Core.Data.Vistas.ShipsTakingSupervisionCustomerContacts);

                _customerContactViewModel.MemberShip = _user;

                return PartialView(_customerContactViewModel);

            }

            catch (FaultException<ExceptionDetail> Faultx)
            {
                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {
                return StatusCode(500, x.Message);
            }
        }

        /// <summary>
        /// Partial view hosting the contacts grid. Its CustomerID becomes the itemId that GetList
        /// receives.
        /// </summary>
        public async Task<IActionResult> ContactsGrid(Guid Id)
        {
            try
            {

                var item = new CustomerContactViewModel();

                item.Identifier = Id;
                item.CustomerID = Id;

                var _user = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Core.Data.Modulos.BusinessPartner, Core.Data.Vistas.CustomerContacts);

                item.MemberShip = _user;

                return PartialView(item);

            }
            catch (FaultException<ExceptionDetail> Faultx)
            {
                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {
                return StatusCode(500, x.Message);
            }
        }

        /// <summary>
        /// Address grid data source for one customer. Guid.Parse throws on a null or malformed
        /// itemId, and this action has no try, so the request fails with that exception.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> GetListAddress([DataSourceRequest] DataSourceRequest request, string itemId)
        {
            var _columns = new List<string> { "CustomerAddressDescription", "AddressNumber", "PurposeName", "PostalCode" };
            System.Guid _itemId = System.Guid.Parse(itemId);

            GridResult<Core.Domain.Customer.CustomerAddress<Guid>> _response = await _serviceCustomerAddress.GetListPaginadoById(auditLog, _itemId, _GridInfraestructure.CreateOptionsFromRequest(request, _columns));

            // As in the customer and contact lists, the service's page and Total go to the grid.
            return Json(new DataSourceResult { Data = _response.Data, Total = _response.Total });

        }

        /// <summary>
        /// Contact grid data source for one customer, with the same itemId parsing as
        /// GetListAddress and its own column list.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request, string itemId)
        {

            var _columns = new List<string> { "CustomerContactAdress", "CustomerContactDecripcion", "CustomerContactNumber", "ContactTypeName" };

            System.Guid _itemId = System.Guid.Parse(itemId);

            GridResult<Core.Domain.Customer.CustomerContact<Guid>> response = await _serviceCustomerContact.GetListPaginadoById(auditLog, _itemId, _GridInfraestructure.CreateOptionsFromRequest(request, _columns));

            DataSourceResult _response = new DataSourceResult()
            {
                Data = response.Data,
                Total = response.Total
            };

            return Json(_response);

        }

        /// <summary>
        /// Saves a contact posted as JSON. It wraps CustomerID and ContactTypeID into reference
        /// objects, then picks create or update by CustomerContactID. It does not consult
        /// ModelState before saving.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> CustomerContact([FromBody] CustomerContactViewModel model)
        {
            model.Domain.CustomerID = new Core.Domain.Customer.Customer<Guid>() { CustomerID = model.CustomerID };
            model.Domain.ContactType = new Core.Domain.IFF.ContactType<Guid>() { ContactTypeID = model.ContactTypeID };

            try
            {

                if (model.Domain.CustomerContactID == Guid.Empty)
                {

                    auditLog.SetValues(auditLog, Core.Audit.Entity.CustomerContact, Core.Audit.Action.Create, Core.Audit.Fact.Default, User.GetADUserEmail());
                    var _domain = await _serviceCustomerContact.Add(auditLog, (Core.Domain.Customer.CustomerContact<Guid>)model.Domain);
                    // The generated contact ID is copied back so a repeated post updates the same
                    // record.
                    model.Domain.CustomerContactID = _domain.CustomerContactID;

                }
                else
                {
                    auditLog.SetValues(auditLog, Core.Audit.Entity.CustomerContact, Core.Audit.Action.Update, Core.Audit.Fact.Default, User.GetADUserEmail());
                    await _serviceCustomerContact.Update(auditLog, (Core.Domain.Customer.CustomerContact<Guid>)model.Domain);

                }
                return Json(model);
            }
            catch (FaultException<ExceptionDetail> Faultx)
            {

                return StatusCode(505, Faultx.Message);
            }
            catch (Exception x)
            {

                // As in the address save, a general exception yields the message as JSON with
                // status 200.
                return Json(x.Message);
            }
        }

        /// <summary>
        /// Deletes a contact by ID, with the audit entry stamped for CustomerContact. There is no
        /// try, so failures propagate. On success it returns "OK".
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> DeleteContact(Guid ID)
        {

            var Customer = new Core.Domain.Customer.CustomerContact<Guid>
            {
                CustomerContactID = ID
            };


            auditLog.SetValues(auditLog, Core.Audit.Entity.CustomerContact, Core.Audit.Action.Delete, Core.Audit.Fact.Default, User.GetADUserEmail());
            await _serviceCustomerContact.Delete(auditLog, Customer);

            return Json("OK");
        }


        #endregion // End Public Actions

    }
}
