/*
 * Serves the admin pages for generate-contract reasons. Index, the grid partial and the edit
 * partial load membership information for the caller's Azure AD role. A Kendo grid endpoint
 * returns one page of the list, and the post actions add, update or delete a reason through the
 * service. One AuditLog, built in the constructor with the configured company ID, is shared by
 * every action, and each write action stamps it with entity, action and user email before calling
 * the service. Service faults come back as status 505 with the fault message, and other exceptions
 * as status 500.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Infrastructure;
using WebSite.Models.Extender;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.IFF;
using Kendo.Mvc.UI;
using Galsavel.Milefen.Core.Audit;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authentication;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace Galsavel.Milefen.UI.WebAdmin.Controllers.GenerateContractReason
{
    public class GenerateContractReasonController : Controller
    {
        #region Declaraciones
        private IGenerateContractReasonService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private GridInfraestructure _GridInfraestructure;

        /// <summary>
        /// Created once per controller instance and reused; SetValues overwrites it right before
        /// each write, so the log carries the values of that operation.
        /// </summary>
        AuditLog auditLog;
        private readonly AzureAdOptions azureAdOptions;
        #endregion
        #region Constructor
        public GenerateContractReasonController(IGenerateContractReasonService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();

            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws when the configured CompanyID is not a GUID string, so the
            // controller cannot be constructed with such a configuration.
            auditLog = new AuditLog() { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = App.WebSite };
        }
        #endregion
        #region Métodos

        public async Task<IActionResult> Index()
        {
            try
            {
                #region Validar Acceso a vista
                GenerateContractReasonViewModel model = new GenerateContractReasonViewModel();

                // The view identifier decides which membership information is fetched; Index, the
                // grid partial and the edit partial each pass a different one.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Administracion, Vistas.GenerateContractReasons, null);
                #endregion

                return View(model);
            }
            catch (FaultException<ExceptionDetail> e)
            {
                // The FaultException catch must stay ahead of the general Exception catch, because
                // C# rejects a derived-type catch placed after its base type.
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }

        public async Task<IActionResult> GridGenerateContractReason()
        {
            try
            {
                #region Validar Acceso a vista
                GenerateContractReasonViewModel model = new GenerateContractReasonViewModel();

                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Administracion, Vistas.GenerateContractReasonsGrid, null);
                #endregion

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> e)
            {
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }

        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest] DataSourceRequest request)
        {
            // These two property names are handed, together with the Kendo request, to
            // CreateOptionsFromRequest, which builds the options object that the service's GetList
            // takes.
            List<string> properties = new List<string>();

            properties.Add("GenerateContractReasonID");
            properties.Add("GenerateContractReasonName");

            GridResult<GenerateContractReason<Guid>> result = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, properties));

            // Wrapping the result in a Kendo DataSourceResult gives the grid both the page rows
            // and the Total it needs to page.
            var Data = new DataSourceResult() { Data = result.Data, Total = result.Total };
            return Json(Data);
        }

        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // Only the ID is filled in before the object is passed to the service.
                GenerateContractReason<Guid> domain = new GenerateContractReason<Guid>();
                domain.GenerateContractReasonID = Id;

                // The shared audit log is set to the delete action and the user's email before the
                // service call, so the call records this deletion.
                auditLog.SetValues(auditLog, Entity.ContractReason, Action.PSA_Delete, Fact.Transactional, User.GetADUserEmail());
                await _service.Delete(auditLog, domain);
            }
            catch (FaultException<ExceptionDetail> e)
            {
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }

            // Reached only when the delete call returned without throwing; the client gets the
            // JSON string "Ok".
            return Json("Ok");
        }


        [HttpPost]
        public async Task<IActionResult> GenerateContractReasonPost([FromBody]GenerateContractReasonViewModel model)
        {
            try
            {
                // When model binding fails, the action returns 400 with the ModelState errors and
                // never calls the service.
                if (ModelState.IsValid)
                {
                    // An empty GUID marks a new record. For example, posting ID
                    // 00000000-0000-0000-0000-000000000000 takes the Add path, while any other ID
                    // is sent to Update.
                    if (model.Domain.GenerateContractReasonID == Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Entity.GenerateContractReason, Action.PSA_Add, Fact.Transactional, User.GetADUserEmail());
                        GenerateContractReason<Guid> entity = await _service.Add(auditLog, model.Domain);

                        // The ID returned by the service is copied back into the posted model, so
                        // the JSON reply carries the key of the newly stored record.
                        model.Domain.GenerateContractReasonID = entity.GenerateContractReasonID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Entity.GenerateContractReason, Action.PSA_Update, Fact.Transactional, User.GetADUserEmail());
                        await _service.Update(auditLog, model.Domain);
                    }

                    return Json(model);
                }
                else
                {
                    return BadRequest(ModelState);
                }
            }
            catch (FaultException<ExceptionDetail> e)
            {
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }

        [HttpGet]
        public async Task<IActionResult> GenerateContractReasonGet(Guid Id)
        {
            try
            {
                GenerateContractReason<Guid> request;
                // The entity from the service is copied field by field into a
                // GenerateContractReasonModel, which the edit partial view receives as
                // model.Domain.
                request = await _service.Get(Id);

                GenerateContractReasonViewModel model = new GenerateContractReasonViewModel();


                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Administracion, Vistas.GenerateContractReasonsEdit, null);
                model.Domain = new GenerateContractReasonModel()
                {
                    GenerateContractReasonID = request.GenerateContractReasonID,
                    GenerateContractReasonName = request.GenerateContractReasonName
                };

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> e)
            {
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }

        #endregion
    }
}
