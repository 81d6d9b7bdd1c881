/*
 * Serves the concurrence pages, a Kendo grid data feed, and delete and unlock actions for
 * concurrence records through the injected services. The constructor builds one audit log from the
 * Azure AD company ID, and every service call passes it. The delete and unlock actions stamp the
 * audit log with entity, action and user email before deleting. The page actions load role-based
 * membership info for their views. Service faults map to status 505 and other exceptions to 500.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.UI;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Infrastructure;
using DevExpress.XtraReports.Web.Extensions;
using WebSite.Models.Extender;
using System.ServiceModel;
using Galsavel.Milefen.Core.Domain.Concurrence;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.UI.WebAdmin.Models;
using Galsavel.Milefen.UI.Services.Contracts;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authentication;

namespace WebSite.Controllers.Concurrence
{
    public class ConcurrenceController : BaseController
    {
        private IConcurrenceService _service;
        private IDomainObjectRoleService _serviceMemberShip;
        private IDocumentTypeService _ServiceDocumentType;
        private GridInfraestructure _GridInfraestructure;
        /// <summary>
        /// The delete actions change this shared instance through SetValues, so later calls on this
        /// controller see those values.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;

        public ConcurrenceController(IConcurrenceService service, IDomainObjectRoleService serviceMemberShip, IDocumentTypeService serviceDocumentType, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _serviceMemberShip = serviceMemberShip;
            _ServiceDocumentType = serviceDocumentType;
            _GridInfraestructure = new GridInfraestructure();
            this.azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if CompanyID is null or not a GUID, and then the controller cannot
            // be constructed.
            this.auditLog = new AuditLog { CompanyID = Guid.Parse(this.azureAdOptions.CompanyID), App = Galsavel.Milefen.Core.Audit.App.Galsavel };
        }

        public async Task<IActionResult> ConcurrenceIndex()
        {
            try
            {
                ConcurrenceViewModel model = new ConcurrenceViewModel();
                // The role comes from the signed-in user's claims, and the membership lookup is
                // scoped to the Concurrence module's Index view.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Concurrence, Vistas.Index);
                return View(model);
            }
            catch (FaultException<ExceptionDetail> fe)
            {
                // A FaultException<ExceptionDetail> from the service returns 505 with only the
                // fault message as the body.
                return StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                // Any other exception returns 500 with the exception object as the result value.
                return StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> GridConcurrence(string Id)
        {
            try
            {
                ConcurrenceViewModel model = new ConcurrenceViewModel();
                // The route Id is stored as Code in the model the partial view receives.
                model.Code = Id;
                // The Crud view key is used here rather than Index, so the grid can get different
                // permissions from the page.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Concurrence, Vistas.Crud);           
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> fe)
            {
                return StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// This action has no try/catch, so service errors are not turned into 505 or 500 here.
        /// </summary>
        public async Task<IActionResult> ReadConcurrence([DataSourceRequest]  Kendo.Mvc.UI.DataSourceRequest request, string Code)
        {
            // These navigation names go with the paging, sorting and filtering options built from
            // the Kendo request.
            List<string> includePath = new List<string>();
            includePath.Add("ConcurrenceDate");
            includePath.Add("DocumentMaster");
            includePath.Add("DocumentDetail");
            Galsavel.Milefen.Core.Infrastructure.GridResult<Galsavel.Milefen.Core.Domain.Concurrence.Concurrence<Guid>> result = await _service.GetByCode(auditLog, Code,
                _GridInfraestructure.CreateOptionsFromRequest(request, includePath));
            foreach (Galsavel.Milefen.Core.Domain.Concurrence.Concurrence<Guid> item in result.Data)
            {
                // Each row's user name is overwritten by a lookup on the current principal using
                // the stored user ID. ConcurrenceUser must be non-null on every row.
                item.ConcurrenceUser.ConcurrenceUserName = this.User.GetADUserNameByID(item.ConcurrenceUser.ConcurrenceUserID);
            }
            // Data plus Total lets the Kendo grid page on the server.
            DataSourceResult ds = new DataSourceResult { Data = result.Data, Total = result.Total };
            return Json(ds);
        }


        [HttpPost]
        public async Task<IActionResult> DeleteConcurrence(Guid Id)
        {
            // Only the key is set, which is all the service's Delete receives about the record.
            Galsavel.Milefen.Core.Domain.Concurrence.Concurrence<Guid> model = new Galsavel.Milefen.Core.Domain.Concurrence.Concurrence<Guid>
            {
                ConcurrenceID = Id
            };
            try
            {
                // The audit log is stamped first so the delete runs under a Delete action for this
                // user's email.
                this.auditLog.SetValues(this.auditLog, Entity.Concurrence, Galsavel.Milefen.Core.Audit.Action.Delete, Fact.Ninguno, this.User.GetADUserEmail());
                await _service.Delete(this.auditLog, model);
            }
            catch (FaultException<ExceptionDetail> fe)
            {
                return StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
            // Success returns the JSON string "Ok".
            return Json("Ok");
        }

        [HttpPost]
        public async Task<IActionResult> Unlock([FromBody]Guid Id)
        {
            Galsavel.Milefen.Core.Domain.Concurrence.Concurrence<Guid> model = new Galsavel.Milefen.Core.Domain.Concurrence.Concurrence<Guid>
            {
                ConcurrenceID = Id
            };
            try
            {
                this.auditLog.SetValues(this.auditLog, Entity.Concurrence, Galsavel.Milefen.Core.Audit.Action.Delete, Fact.Ninguno, this.User.GetADUserEmail());
                await _service.Delete(this.auditLog, model);
            }
            catch (FaultException<ExceptionDetail> fe)
            {
                return StatusCode(505, fe.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
            return Json("Ok");
        }      
    }

}
