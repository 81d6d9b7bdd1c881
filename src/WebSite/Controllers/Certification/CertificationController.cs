/*
 * Serves the admin screens for certification records: a main view, a grid partial whose rows come
 * from a paged list query, a detail partial, a save endpoint and a delete endpoint, all backed by
 * the injected certification service. The view actions first fetch membership information for the
 * signed-in user's role and a specific view identifier, and pass it to the view model with the
 * page. Before calling the service, writes stamp the shared audit log with the entity, the action
 * and the user's email. Service faults become status 505 with the fault message, and other
 * exceptions become 500 with the exception.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Mvc;
using WebSite.Models.Extender;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authentication;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;

namespace WebSite.Controllers.Certification
{
    public class CertificationController : BaseController
    {
        private ICertificationService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private readonly GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// Audit record built once per controller instance, holding the company from configuration.
        /// Each write action overwrites its entity, action and user values through SetValues before
        /// handing it to the service.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;

        /// <summary>
        /// CompanyID in the options must be a valid GUID string, because Guid.Parse throws
        /// otherwise and the controller then cannot be constructed.
        /// </summary>
        public CertificationController(ICertificationService service, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            // Grid helper that turns Kendo grid requests into the list options the service
            // expects; GetList uses it.
            _GridInfraestructure = new GridInfraestructure();

            azureAdOptions = _AzureAdOptions.Value;
            auditLog = new AuditLog() { CompanyID = System.Guid.Parse(azureAdOptions.CompanyID), App = App.Milefen_UI_WebAdmin };
        }

        #region GET   
        [HttpGet]
        public async Task<IActionResult> CertificationGet(System.Guid Id)
        {
            try
            {

                var result = await _service.Get(Id);
                var model = new CertificationViewModel();
                // Membership is looked up with the detail view identifier, while Index and
                // GridCertification use their own view identifiers.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.CAJA_CONTROL, Vistas.WFCERTIFICATIONDETAIL, null);
                // Only the ID, name and weight are copied from the service result into the model
                // the partial receives.
                model.Domain = new CertificationModel()
                {
                    CertificationID = result.CertificationID,
                    CertificationName = result.CertificationName,
                    CertificationWeight = result.CertificationWeight
                };

                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                // A service fault is answered with 505 and only its message, which sets it apart
                // from the 500 used for any other exception.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

        }
        #endregion
        #region POST   
        [HttpPost]
        public async Task<IActionResult> CertificationPost([FromBody] CertificationViewModel model)
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // An empty ID means a new record: it is added, and the ID from the service
                    // result is copied back so the returned JSON carries it. Any other ID updates
                    // that record.
                    if (model.Domain.CertificationID == System.Guid.Empty)
                    {
                        auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.Certification, Galsavel.Milefen.Core.Audit.Action.Add, Fact.CHANGEVALUE, User.GetADUserEmail());

                        var result = await _service.Add(auditLog, model.Domain);
                        model.Domain.CertificationID = result.CertificationID;
                    }
                    else
                    {
                        auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.Certification, Galsavel.Milefen.Core.Audit.Action.Update, Fact.CHANGEVALUE, User.GetADUserEmail());

                        await _service.Update(auditLog, model.Domain);
                    }
                    // Echoes the posted model, now holding the new ID after an add; invalid input
                    // instead returns 400 with the model state errors.
                    return Json(model);
                }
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
        #endregion
        #region INDEX  
        public async Task<IActionResult> Index()
        {
            try
            {
                var model = new CertificationViewModel();
                // Membership for the main certification view; the grid and detail partials fetch
                // theirs separately when they load.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.CAJA_CONTROL, Vistas.WFCERTIFICATION, null);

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
        #endregion
        #region GRID  
        public async Task<IActionResult> GridCertification()
        {
            try
            {
                var model = new CertificationViewModel();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.CAJA_CONTROL, Vistas.WFCERTIFICATIONGRID, null);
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
        #endregion
        #region GETLIST  
        [HttpPost]
        public async Task<IActionResult> GetList([DataSourceRequest]DataSourceRequest request)
        {
            try
            {
                // Column names handed to CreateOptionsFromRequest together with the grid's paging,
                // sorting and filtering request.
                var fields = new List<string>();
                fields.Add("CertificationName");
                fields.Add("CertificationWeight");
                var result = await _service.GetList(_GridInfraestructure.CreateOptionsFromRequest(request, fields));

                // Wraps the service page in Kendo's DataSourceResult so the grid receives the rows
                // and the total count in the shape it reads.
                var dataSourceResult = new DataSourceResult()
                {
                    Data = result.Data,
                    Total = result.Total
                };

                return Json(dataSourceResult);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
        #endregion
        #region DELETE  
        [HttpPost]
        public async Task<IActionResult> Delete(Guid Id)
        {
            try
            {
                // Only the ID is set on the domain object passed to Delete.
                var domain = new Galsavel.Milefen.Core.Domain.IFF.Certification<Guid>() { CertificationID = Id };
                // Inner handler: a service fault returns 505 with its message, any other
                // exception 500.
                try
                {
                    // Stamps the shared audit record as a Delete by the current user before the
                    // service call.
                    auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.Certification, Galsavel.Milefen.Core.Audit.Action.Delete, Fact.CHANGEVALUE, User.GetADUserEmail());

                    await _service.Delete(auditLog, domain);
                }
                catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
                {
                    return StatusCode(505, ex.Message);
                }
                catch (Exception ex)
                {
                    return StatusCode(500, ex);
                }

                var result = await _service.GetList(null);
                // After a successful delete the client receives the JSON string "OK" and no record
                // data.
                return Json("OK");

            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
        #endregion

    }
}
