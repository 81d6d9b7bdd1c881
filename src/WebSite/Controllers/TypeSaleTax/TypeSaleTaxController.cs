/*
 * Serves the sales tax type screens: a list page, a grid partial, an edit form partial, and JSON
 * endpoints for paging, saving and deleting records. Index, GridTypeSaleTax and TypeSaleTaxGet
 * each fetch membership information for their view before rendering. GetList turns a Kendo grid
 * request into options for the service and returns one page of data with its total.
 * PostTypeSaleTax and Delete write through the service, passing the one AuditLog the constructor
 * creates, which SetValues refills before each write.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using WebSite.Models.Extender;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.TypeSaleTax
{
    public class TypeSaleTaxController : BaseController
    {
        #region services

        private ITypeSaleTaxService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Holds the company ID and app from construction; the write actions overwrite its entity,
        /// action, fact and user through SetValues before passing it to the service.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;

        public TypeSaleTaxController(ITypeSaleTaxService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();

            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is missing or not a GUID, so the
            // controller cannot be constructed without a valid value.
            auditLog = new AuditLog
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.MILEFEN
            };
        }

        #endregion

        #region TypeSaleTax Actions

        
        [HttpGet]
        public async Task<IActionResult> TypeSaleTaxGet(Guid Id)
        {

            try
            {
                var obtenerTypeSaleTax = await _service.Get(Id);

                var model = new TypeSaleTaxViewModel()
                {
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Financiamiento, Vistas.Registo, null),                  
                };

                // Copies the four fields from the loaded entity into the form model, so the
                // partial view edits a TypeSaleTaxModel, not the service's object.
                model.Domain = new TypeSaleTaxModel
                {
                    TypeSaleTaxID = obtenerTypeSaleTax.TypeSaleTaxID,
                    TypeSaleTaxName = obtenerTypeSaleTax.TypeSaleTaxName,
                    TypeSaleTaxPercent = obtenerTypeSaleTax.TypeSaleTaxPercent,
                    TypeSaleTaxState = obtenerTypeSaleTax.TypeSaleTaxState,
                };

                return PartialView(model);

            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                // Service faults return status 505 with only the fault message; any other
                // exception returns 500 with the exception object as the body.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

        }

        [HttpPost]
        public async Task<IActionResult> PostTypeSaleTax([FromBody] TypeSaleTaxViewModel model)
        {

            try
            {
                // An invalid ModelState returns 400 with the validation errors, and nothing is
                // saved or audited.
                if (ModelState.IsValid)
                {
                    // An empty ID marks a new record, so it takes the Add branch; any other ID is
                    // treated as an existing record and goes to Update.
                    if (model.Domain.TypeSaleTaxID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.Type_Sales_Tax, Action.Add, Fact.Insert, User.GetADUserEmail());
                        var obj = await _service.Add(auditLog, model.Domain);
                        // Writes the ID from the added record back into the model, so the returned
                        // JSON carries it and a second post of the same model takes the Update
                        // branch.
                        model.Domain.TypeSaleTaxID = obj.TypeSaleTaxID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.Type_Sales_Tax, Action.Edit, Fact.Insert, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }

                    return Json(model);
                }
                else
                {
                    // The model-state dictionary is serialized as the 400 body.
                    return BadRequest(ModelState);
                }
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
        /// Builds only the membership information for the list view; rows are loaded separately
        /// through GetList.
        /// </summary>
        public async Task<IActionResult> Index()
        {
            try
            {            
                var model = new TypeSaleTaxViewModel()
                {
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Financiamiento, Vistas.ListaTypeSaleTax, null),                  
                };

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
        /// Renders the grid partial with membership information for the Grid view; the grid then
        /// requests its rows from GetList.
        /// </summary>
        public async Task<IActionResult> GridTypeSaleTax()
        {
            try
            {
                var model = new TypeSaleTaxViewModel()
                {
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Financiamiento, Vistas.Grid, null),
                };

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
        /// Unlike the other actions this one has no try/catch, so a failure in option building or
        /// in the service is not turned into a 505 or 500 here.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest]DataSourceRequest request)
        {
            // These column names go to CreateOptionsFromRequest together with the grid's request
            // to build the options passed to the service.
            var DataMapping = new List<string>();
            DataMapping.Add("TypeSaleTaxName");
            DataMapping.Add("TypeSaleTaxPercent");
            DataMapping.Add("TypeSaleTaxState");

            var gridOptions = _GridInfraestructure.CreateOptionsFromRequest(request, DataMapping);
            var result = await _service.GetList(gridOptions);

            // Data and Total are wrapped in a DataSourceResult, the shape the Kendo grid reads, so
            // the grid can show the page and count all pages.
            var dataSourceResult = new DataSourceResult
            {
                Data = result.Data,
                Total = result.Total
            };

            return Json(dataSourceResult);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // Only the ID is set on the entity handed to Delete; every other field keeps its
                // default.
                var TypeSaleTax = new TypeSaleTax<Guid>
                {
                    TypeSaleTaxID = Id
                };

                auditLog.SetValues(auditLog, Entity.Type_Sales_Tax, Action.Delete, Fact.Insert, User.GetADUserEmail());
                await _service.Delete(auditLog, TypeSaleTax);

                // On success the client receives the JSON string "Ok".
                return Json("Ok");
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
    }
}
