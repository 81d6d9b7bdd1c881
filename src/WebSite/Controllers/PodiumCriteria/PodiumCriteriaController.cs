/*
 * Serves the admin screens for podium criteria. Index and GridPodiumCriteria render the page and
 * its grid, GetList feeds the grid with data, PodiumCriteriaGet loads one record into a partial
 * form, and PodiumCriteriaPost and Delete write changes. Each view-rendering action first asks the
 * membership service for the user's role information for a given module and view, and carries it
 * in the view model. Write actions stamp the shared audit log with the entity, the action and the
 * user's email before calling the service. Service faults of type FaultException<ExceptionDetail>
 * return only their message, and any other exception returns status 500.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.UI.Services.Contracts;
using WebSite.Models.Extender;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Infrastructure;
using Kendo.Mvc.UI;
using Microsoft.Extensions.Options;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.PodiumCriteria
{
    public class PodiumCriteriaController : BaseController
    {
        #region Properties

        private readonly IPodiumCriteriaService _service;
        private readonly IDomainObjectRoleService _serviceMemberShip;
        private readonly GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Built once per controller instance with the company and app. Each write action
        /// overwrites its entity, action and user fields through SetValues before handing it to the
        /// service, so the audit record describes the current call.
        /// </summary>
        private AuditLog auditLog;
        AzureAdOptions azureAdOptions;
        #endregion

        public PodiumCriteriaController(IPodiumCriteriaService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _GridInfraestructure = new GridInfraestructure();
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws a FormatException when CompanyID is not a valid GUID, so the
            // controller cannot be constructed with such a configuration value.
            auditLog = new AuditLog()
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.DornetecUiAdmin
            };
        }

        #region Actions

        [HttpGet]
        public async System.Threading.Tasks.Task<IActionResult> PodiumCriteriaGet(Guid Id)
        {
            try
            {
                var entity = await _service.Get(Id);

                var vm = new PodiumCriteriaViewModel()
                {
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), (Galsavel.Milefen.Core.Data.Modulos)40, (Galsavel.Milefen.Core.Data.Vistas)158, null)
                };

                // Only the ID and name are copied into the form model, so any other field of the
                // stored record is not part of this form.
                vm.Domain = new PodiumCriteriaModel()
                {
                    PodiumCriteriaID = entity.PodiumCriteriaID,
                    PodiumCriteriaName = entity.PodiumCriteriaName
                };

                return PartialView(vm);

            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> faultEx)
            {
                return StatusCode(505, faultEx.Message);

            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> PodiumCriteriaPost([FromBody]PodiumCriteriaViewModel model)
        {
            try
            {
                // Invalid input returns 400 with the ModelState errors before any audit stamp or
                // service call happens.
                if (!ModelState.IsValid) return BadRequest(ModelState);

                // An empty ID marks a new record. A form posted with
                // 00000000-0000-0000-0000-000000000000 goes to Add, and any other ID goes to
                // Update.
                if (model.Domain.PodiumCriteriaID == Guid.Empty)
                {
                    auditLog.SetValues(auditLog, Entity.PodiumCriteria, Action.Create, Fact.None, User.GetADUserEmail());

                    var result = await _service.Add(auditLog, model.Domain);

                    // Writing the generated key back means the JSON response gives the client the
                    // new ID, so posting the same form again updates the record instead of adding
                    // a second one.
                    model.Domain.PodiumCriteriaID = result.PodiumCriteriaID;
                }
                else
                {
                    auditLog.SetValues(auditLog, Entity.PodiumCriteria, Action.Edit, Fact.None, User.GetADUserEmail());

                    await _service.Update(auditLog, model.Domain);
                }

                // The posted model is echoed back as JSON rather than being reloaded from the
                // service.
                return Json(model);

            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> faultEx)
            {
                return StatusCode(505, faultEx.Message);

            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        #endregion

        #region Maintenance

        public async System.Threading.Tasks.Task<IActionResult> Index()
        {
            try
            {
                var vm = new PodiumCriteriaViewModel()
                {
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), (Galsavel.Milefen.Core.Data.Modulos)40, (Galsavel.Milefen.Core.Data.Vistas)43, null)
                };
                
                return View(vm);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> faultEx)
            {
                return StatusCode(505, faultEx.Message);

            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        public async System.Threading.Tasks.Task<IActionResult> GridPodiumCriteria()
        {
            try
            {
                var vm = new PodiumCriteriaViewModel()
                {
                    MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), (Galsavel.Milefen.Core.Data.Modulos)40, (Galsavel.Milefen.Core.Data.Vistas)157, null)
                };

                return PartialView(vm);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> faultEx)
            {
                return StatusCode(505, faultEx.Message);

            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> GetList([DataSourceRequest]DataSourceRequest request)
        {
            // These two property names are handed to CreateOptionsFromRequest together with the
            // grid's paging, sorting and filtering request.
            var includeProperties = new List<string>();
            includeProperties.Add("PodiumCriteriaName");
            includeProperties.Add("PodiumCriteriaWeight");
            var entityResult = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, includeProperties));
            // The service's page of rows and its total count are wrapped in Kendo's
            // DataSourceResult, which the grid uses to show the page and size its pager.
            var result = new DataSourceResult
            {
                Data = entityResult.Data,
                Total = entityResult.Total
            };

            return Json(result);
        }

        [HttpPost]
        public async System.Threading.Tasks.Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // Deleting needs only the key, so a new entity carrying just the ID is sent to the
                // service.
                var entity = new Galsavel.Milefen.Core.Domain.IFF.PodiumCriteria<Guid>()
                {
                    PodiumCriteriaID = Id
                };

                auditLog.SetValues(auditLog, Entity.PodiumCriteria, Action.Delete, Fact.None, User.GetADUserEmail());

                await _service.Delete(auditLog, entity);

                // On success the response body is the JSON string "Ok".
                return Json("Ok");

            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> faultEx)
            {
                return StatusCode(505, faultEx.Message);

            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        #endregion
    }
}
