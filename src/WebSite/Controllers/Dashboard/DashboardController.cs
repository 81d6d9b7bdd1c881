/*
 * Serves dashboard chart data as JSON through four POST actions. Each action asks the dashboard
 * service for one chart kind and passes the same audit log entry, which the constructor builds
 * once. It then orders the returned data points by DashboardValue before serializing them. The
 * audit entry carries the company ID from the Azure AD options, so every service call from one
 * controller instance shares it.
 */
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.UI.WebAdmin.Models;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System;
using System.Linq;
using System.Threading.Tasks;


namespace WebSite.Controllers.Dashboard
{
    public class DashboardController : BaseController
    {
        private IDashboardService _service;
        private GridInfraestructure _GridInfraestructure;
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;

        public DashboardController(IDashboardService service
            , IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            azureAdOptions = _AzureAdOptions.Value;

            // Guid.Parse throws FormatException when the configured CompanyID is not a GUID, so a
            // bad setting makes controller construction fail before any action runs.
            auditLog = new AuditLog()
            {
                CompanyID = Guid.Parse(this.azureAdOptions.CompanyID),
                App = App.WebAdmin,
            };
        }

        [HttpPost]
        public async Task<IActionResult> BiddingByCategories()
        {
            var graphics = await _service.GetGraphic(auditLog, GraficaDashboardAdmin.BiddingsByCategory);
            var Indicator = graphics.Data
                  .OrderByDescending(i => i.DashboardValue);
            return Json(Indicator);
        }

        [HttpPost]
        public async Task<IActionResult> BiddingByState()
        {
            // Unlike the other actions, this one sorts ascending, so the smallest value comes
            // first.
            var graphics = await _service.GetGraphic(auditLog, GraficaDashboardAdmin.BiddingsByEvaluationStatus);
            var Indicator = graphics.Data
                  .OrderBy(i => i.DashboardValue);
            return Json(Indicator);

        }

        [HttpPost]
        public async Task<IActionResult> SupplierByCategories()
        {
            var graphics = await _service.GetGraphic(auditLog, GraficaDashboardAdmin.SuppliersByCategory);
            var Indicator = graphics.Data
                  .OrderByDescending(i => i.DashboardValue);
            return Json(Indicator);

        }

        [HttpPost]
        public async Task<IActionResult> PurchaseOrderBySupplier()
        {
            // Only the three largest values are returned: values 9, 7, 5 and 2 yield 9, 7 and 5,
            // and fewer than three points are all returned.
            var graphics = await _service.GetGraphic(auditLog, GraficaDashboardAdmin.PurchaseOrdersBySupplier);
            var Indicator = graphics.Data
                  .OrderByDescending(i => i.DashboardValue).Take(3);
            return Json(Indicator);

        }

    }
}
