/*
 * Shows an embedded Power BI report chosen by a number in the URL. Index casts that number to
 * PowerBIReports and asks its PowerBIEmbed helper to prepare the report. On success it copies the
 * embed token, URL and report ID into a PowerBIViewModel. On failure the view gets an unfilled
 * model.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Infrastructure;
using System.Security.Claims;
using Galsavel.Milefen.Core.Audit;
using Microsoft.AspNetCore.Authentication;
using prez = Microsoft.PowerBI.Api.V2.Models;

using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Models.Extender;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.Extensions.Options;

namespace Galsavel.Milefen.UI.WebAdmin.Controllers
{
    public class ReportingController : WebSite.Controllers.BaseController
    {
        private PowerBIEmbed powerBIEmbed;
        private AzureAdOptions azureAdOptions;

        public static string _accessToken;
        public string AccessToken { get; set; }
        public string EmbedUrl { get; set; }
        public string ReportId { get; set; }

        public ReportingController()
        {
            // Created directly rather than injected, so each controller instance, and so each
            // request, gets its own helper.
            powerBIEmbed = new PowerBIEmbed();
        }

        /// <summary>
        /// For example, /Reporting/Index/3 binds 3 to Report.
        /// </summary>
        [HttpGet("[controller]/[action]/{Report}")]
        public async Task<IActionResult> Index(int Report)
        {
            var Model = new PowerBIViewModel();

            // A C# cast from int does not check that the value is a named member of
            // PowerBIReports.
            var response = await powerBIEmbed.EmbedReport((Core.Data.PowerBIReports)Report);
            // The helper's token, URL and report ID fields are read only when EmbedReport returns
            // true.
            if (response)
            {
                Model.EmbedToken = powerBIEmbed.AccessToken.Token.ToString();
                Model.EmbedURL = powerBIEmbed.EmbedUrl;
                // Guid.Parse throws if ReportId is not valid GUID text.
                Model.ReportID = Guid.Parse(powerBIEmbed.ReportId);
            }

            return View(Model);
        }
    }
}
