/*
 * Serves the admin home dashboard plus the access-denied, error and sign-out pages. The
 * constructor stores the injected services and builds one AuditLog from the Azure AD options.
 * Index passes that AuditLog to three service calls, awaited one after another, and counts
 * bidding, contract and purchase-order records by status flags into a BiddingViewModel. SignOut
 * leaves both the cookie and OpenID Connect schemes and sends the browser to SignedOut, which
 * returns still-authenticated users to Index.
 */
using System;
using System.Linq;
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
using Microsoft.AspNetCore.Authentication.Cookies;
using prez = Microsoft.PowerBI.Api.V2.Models;

using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Models.Extender;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Diagnostics;
using Galsavel.Milefen.UI.WebAdmin.Models;

namespace Galsavel.Milefen.UI.WebAdmin.Controllers
{
    public class HomeController : WebSite.Controllers.BaseController
    {
        private ISupplierService _serviceSupplier;
        private IBiddingService _serviceBidding;
        private IContractService _Servicecontract;
        private IPurchaseOrderService _servicePurchaseOrder;

        /// <summary>
        /// Built once per controller instance and reused in every service call made by Index.
        /// </summary>
        private AuditLog auditLog;
        private AzureAdOptions azureAdOptions;

        public static string _accessToken;
        public string AccessToken { get; set; }
        public string EmbedUrl { get; set; }
        public string ReportId { get; set; }

        public HomeController(ISupplierService supplierservice, IBiddingService biddingservice, IContractService contractservice, IPurchaseOrderService purchaseorderservice, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _serviceBidding = biddingservice;
            _serviceSupplier = supplierservice;
            _Servicecontract = contractservice;
            _servicePurchaseOrder = purchaseorderservice;

            // Guid.Parse throws if CompanyID is null or not GUID text, so the controller cannot be
            // built for any request until the option is set correctly.
            azureAdOptions = _AzureAdOptions.Value;
            auditLog = new AuditLog
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.Milefen
            };
        }

        public async Task<IActionResult> Index()
        {
            var indexModel = new BiddingViewModel();
            // Passes Guid.Empty, an empty string and null as the filter arguments. The next call
            // starts only after this one finishes.
            var resultBiddingGrid = await _serviceBidding.GetListByOtherValues(auditLog, Guid.Empty, Guid.Empty, "", null);
            var resultPurchaseOrdersGrid = await _servicePurchaseOrder.GetListParent(auditLog, Guid.Empty, null);
            var resultContractsGrid = await _Servicecontract.GetListParent(auditLog, Guid.Empty, null);

            //TotalNumbers
            indexModel.BiddingOpen = resultBiddingGrid.Data.Where(b => b.BiddingStatus.BiddingStatusPublish == true).ToList().Count;
            // Each total is the number of returned items whose status flag is true. For example,
            // if 5 contracts come back and 2 have ContractStatusAgree set, ContractClosed is 2.
            indexModel.ContractClosed = resultContractsGrid.Data.Where(c => c.ContractStatus.ContractStatusAgree == true).ToList().Count;
            indexModel.PurchaseOrderPending = resultPurchaseOrdersGrid.Data.Where(po => po.PurchaseOrderStatus.PurchaseOrderStatusPartialSended == true).ToList().Count;

            return View(indexModel);
        }

        /// <summary>
        /// AllowAnonymous lets this page render for requests that are not signed in.
        /// </summary>
        [AllowAnonymous]
        [HttpGet]
        public IActionResult AccessDenied()
        {
            return View();
        }

        /// <summary>
        /// Shows the signed-out view, or redirects to the Index view if the user is still authenticated
        /// </summary>
        /// <returns>Signed-out view or Index view</returns>
        [AllowAnonymous]
        [HttpGet]
        public IActionResult SignedOut()
        {
            // Keeps a signed-in user from landing on the signed-out page, for example by going
            // back in the browser.
            if (User.Identity.IsAuthenticated)
                return RedirectToAction(nameof(Index), "Home");

            return View();
        }
        /// <summary>
        /// Where unhandled exceptions are re-executed outside development (Startup's exception
        /// handler).
        /// </summary>
        [AllowAnonymous]
        public IActionResult Error()
        {
            // The feature exists only when the exception handler re-executes the request. On a
            // direct visit it is null, so Error stays null.
            var exception = HttpContext.Features.Get<IExceptionHandlerPathFeature>()?.Error;
            return View(new ErrorModel { Title = "DALTETEC Notificación de Error", Error = exception?.Message });
        }

        [AllowAnonymous]
        [HttpGet]
        public IActionResult SignOut()
        {
            // Builds an absolute URL with the current request scheme, so the identity provider can
            // send the browser back to SignedOut.
            var authProperties = new AuthenticationProperties
            {
                RedirectUri = Url.Action("SignedOut", "Home", null, Request.Scheme)
            };

            // Signing out of both schemes clears the local cookie and also ends the OpenID Connect
            // session. The redirect then goes to SignedOut.
            return SignOut(authProperties, CookieAuthenticationDefaults.AuthenticationScheme, OpenIdConnectDefaults.AuthenticationScheme);
        }
    }
}
