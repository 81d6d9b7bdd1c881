/*
 * Renders a role's menu as a view component. It finds the role identifier by name, fetches that
 * role's menu entries and hands them to the view in a menu view model. Both service calls reuse
 * one audit log built from configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Models.Extender;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace Galsavel.Milefen.UI.WebAdmin.ViewComponents
{
    public class RightMenu:ViewComponent
    {
        IMenuRoleService _MenuRoleService;
        IRoleService _RoleService;
        Galsavel.Milefen.Core.Audit.AuditLog auditLog;
        AzureAdOptions azureAdOptions;

        /// <summary>
        /// Guid.Parse throws when the configured CompanyID is null or not a GUID, so the component
        /// cannot be created without valid configuration.
        /// </summary>
        public RightMenu(IMenuRoleService serviceMenuRole, IRoleService serviceRole, IOptions<AzureAdOptions>  _AzureAdOptions)
        {
            _MenuRoleService = serviceMenuRole;
            _RoleService = serviceRole;
            azureAdOptions = _AzureAdOptions.Value;
            auditLog = new Core.Audit.AuditLog()
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = Core.Audit.App.WEB_ADMIN
            };
        }
  
        public IViewComponentResult Invoke(string Role)
        {

            // Each .Result blocks until its async work finishes, and any failure surfaces wrapped
            // in an AggregateException. The role lookup must finish first because its identifier
            // feeds the menu query.
            var RoleID = Task.Run(() => GetRole(Role)).Result;
            var ListMenu = Task.Run(()=> GetMenu(RoleID)).Result;
            var model = new global::WebSite.Models.Extender.MenuRoleViewModel();
            model.Menu = ListMenu;
            
            return View(model);
        }

        private async Task<Guid> GetRole(string role)
        {

            var Roles = await _RoleService.GetList(auditLog);

            // Name matching is ordinal and case-sensitive, and the first match wins. When no role
            // has that name, result is null and reading RoleID throws a NullReferenceException.
            var result = Roles.Data.Where(r => r.RoleName.Equals(role)).FirstOrDefault(); ;
            return result.RoleID;

        }

        async Task<IEnumerable<MenuRole<Guid>>> GetMenu(Guid RoleID)
        {

            var result = await _MenuRoleService.GetMenuRoleRbyRole(auditLog, RoleID);

            return result;
        }
    }
}
