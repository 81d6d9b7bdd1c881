/*
 * An MVC controller serving the partial views and JSON endpoints for one company's contacts. The
 * view actions fetch permission data for the signed-in user's Azure AD role and a specific view,
 * then fill a CompanyContactsViewModel. GetList turns a Kendo grid request into query options and
 * wraps the service's page as a DataSourceResult. The add, update and delete actions write the
 * action and user email into one AuditLog instance, which the constructor creates, before calling
 * the contact service.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.UI.WebAdmin.Models.Extender;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using WebSite.Controllers;

namespace Galsavel.Milefen.UI.WebAdmin.Controllers.Company.CompanySystem
{
    public class CompanyContactsController : BaseController
    {
        #region Fields
        private Services.Contracts.ICompanyContactService _service;
        private GridInfraestructure _GridInfraestructure;
        private IDomainObjectRoleService _serviceMemberShip;
        private AuditLog auditLog;
        /// <summary>
        /// Settings read once in the constructor; CompanyID must hold a GUID string.
        /// </summary>
        private AzureAdOptions azureAdOptions;

        #endregion

        public CompanyContactsController(ICompanyContactService service
            , IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            this._service = service;
            this._serviceMemberShip = serviceMemberShip;
            this._GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws FormatException when CompanyID is not a valid GUID, so the
            // controller cannot be built with a bad setting.
            auditLog = new AuditLog { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = App.WebAdmin };
        }

        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public async Task<IActionResult> Index(Guid Id,bool Visible)
        {
            CompanyContactsViewModel model = new CompanyContactsViewModel();
            // Permissions are looked up for the index view, while the Contacts actions use the
            // CompanyContacts view key.
            model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.CompanySystem, Vistas.CompanyContactsIndex);
            // The Visible route value only sets whether the sub tab shows.
            model.SubTabVisible = Visible;
            // Only CompanyID is set, so the partial view gets an empty contact tied to that
            // company.
            model.Domain = new CompanyContactModel { CompanyID = Id };
            return PartialView(model);
        }

        /// <summary>
        /// This overload has no route attribute and builds an empty form for a new contact under
        /// company Id.
        /// </summary>
        public async Task<IActionResult> Contacts(Guid Id)
        {
            CompanyContactsViewModel model = new CompanyContactsViewModel();
            model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.CompanySystem, Vistas.CompanyContacts);
            model.Domain = new CompanyContactModel { CompanyID = Id };
            return PartialView(model);
        }
        [HttpGet("[controller]/[action]/{Id}/{IdContact}")]
        public async Task<IActionResult> Contacts(Guid Id, Guid IdContact)
        {
            // The Id argument is not read here; CompanyID comes from the stored contact loaded by
            // IdContact.
            CompanyContact<Guid> data = await _service.Get(auditLog, IdContact);
            CompanyContactsViewModel model = new CompanyContactsViewModel();
            model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.CompanySystem, Vistas.CompanyContacts);
            // Each stored field is copied into the view model so the form opens pre-filled for
            // editing.
            model.Domain = new CompanyContactModel
            {
                CompanyID = data.CompanyID,
                CompanyContactID = data.CompanyContactID,
                CompanyContactAdress = data.CompanyContactAdress,
                CompanyContactDecripcion = data.CompanyContactDecripcion,
                CompanyContactNumber = data.CompanyContactNumber,
                CompanyContactPrincipal = data.CompanyContactPrincipal,
                ContactType = data.ContactType
            };
            return PartialView(model);
        }

        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest]DataSourceRequest request)
        {
            // These names are spelled exactly as the model properties, including
            // CompanyContactAdress and CompanyContactDecripcion, and go with the grid request into
            // CreateOptionsFromRequest.
            var fields = new List<string>();
            fields.Add("CompanyContactDecripcion");
            fields.Add("CompanyContactAdress");
            fields.Add("CompanyContactNumber");
            fields.Add("ContactTypeName");
            var options = _GridInfraestructure.CreateOptionsFromRequest(request, fields);

            var result = await _service.GetList(auditLog, options);
            // Kendo grids read Data for the rows and Total for the full count that drives paging.
            var dsResult = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total
            };
            return Json(dsResult);
        }

        [HttpPost]
        public async Task<IActionResult> AddContact([FromBody]CompanyContactsViewModel model)
        {
            try
            {
                // The client sends the contact type id outside Domain, so only ContactTypeID is
                // set on a new ContactType before saving.
                model.Domain.ContactType = new ContactType<Guid> { ContactTypeID = model.ContactTypeIDCompany };
                // The audit log is stamped as an Add on CompanyContact with the caller's email
                // before the service writes.
                auditLog.SetValues(auditLog, Entity.CompanyContact, Core.Audit.Action.Add, Fact.None,User.GetADUserEmail());
                await _service.Add(auditLog, model.Domain);
              
                return Json(model);
            }
            catch (Exception ex)
            {
                // Any failure in mapping, auditing or saving is returned as a 500 with the
                // exception as the body.
                return StatusCode(500, ex);
            }
        }
        [HttpPost]
        public async Task<IActionResult> UpdateContact([FromBody]CompanyContactsViewModel model)
        {
            try
            {
                model.Domain.ContactType = new ContactType<Guid> { ContactTypeID = model.ContactTypeIDCompany };
                // Same steps as AddContact, but the audit action is Edit and the service call is
                // Update.
                auditLog.SetValues(auditLog, Entity.CompanyContact, Core.Audit.Action.Edit, Fact.None,User.GetADUserEmail());
                await _service.Update(auditLog, model.Domain);
                return Json(model);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
        [HttpGet("[controller]/[action]/{IdContact}")]
        public async Task<IActionResult> DeleteContact(Guid IdContact)
        {
            auditLog.SetValues(auditLog, Entity.CompanyContact, Core.Audit.Action.Delete, Fact.None,User.GetADUserEmail());
            // Only CompanyContactID is filled on the entity handed to Delete; the other fields
            // keep their defaults.
            await _service.Delete(auditLog, new CompanyContact<Guid> { CompanyContactID = IdContact });
            return Ok();
        }
    }
}
