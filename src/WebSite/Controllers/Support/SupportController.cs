/*
 * Serves the support pages (FAQ, bot FAQ, bot partial and the support email form) and accepts a
 * posted message that is emailed to support. The constructor builds one audit record from the
 * Azure AD options. The email form and the send action both use that record. SendEmail stamps it
 * with the caller's email before sending, and reports any failure as status 505 with the exception
 * text.
 */
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using WebSite.Models.Extender;
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Authentication;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.Extensions.Options;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.Support
{
    public class SupportController : BaseController
    {
        private ICommonFunctionsService _CommonFunctionsService;
        private IDomainObjectRoleService _serviceMemberShip;
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;
        public SupportController(ICommonFunctionsService CommonFunctionsService, IDomainObjectRoleService serviceMemberShip, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _CommonFunctionsService = CommonFunctionsService;
            _serviceMemberShip = serviceMemberShip;
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is null or not a GUID, so a bad
            // setting makes the controller fail to construct.
            auditLog = new AuditLog()
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.Browser
            };
        }

        public IActionResult BotFAQ() {
            return View();
        }

        public async Task<IActionResult> SupportEmail()
        {
            SupportViewModel view = new SupportViewModel();

            // Membership data for the support module's start view is fetched with the caller's AD
            // role.
            view.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Soporte, Vistas.Inicio);

            return View(view);
        }

        public IActionResult BOT(){
            return PartialView();
        }
        public IActionResult FAQ() {
            return View();
        }
        [HttpPost]
        public async Task<IActionResult> SendEmail([FromBody] string body){
            
            try
            {
                // A null or empty body throws here, so the general catch below returns it as a
                // 505.
                if(string.IsNullOrEmpty(body)){
                    throw new ApplicationException("Se requiere mensaje.");
                }

                // Sets the audit entity, action and fact on the shared record, tagged with the
                // caller's email, before the send is logged.
                auditLog.SetValues(auditLog, Entity.Support, Action.UpdateBotSupport, Fact.SupportEntity, User.GetADUserEmail());

                await _CommonFunctionsService.SendEmailSupport(auditLog, body, User.GetADUserEmail());
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> e)
            {
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                // Service faults and all other exceptions both end as status 505 carrying the
                // message.
                return StatusCode(505, e.Message);
            }
            return Json("OK");
        }
    }


  
}
