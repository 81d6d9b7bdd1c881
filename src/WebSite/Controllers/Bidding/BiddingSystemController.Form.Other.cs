/*
 * Adds to the bidding controller an action that takes an uploaded file and a bidding id. It passes
 * both, with the controller's auditLog, to the bidding work data service's ValidateFileExcel and
 * returns the product list that call yields as JSON. The action itself neither reads the file nor
 * checks the rows; validation, and anything else done with them, happens in the service.
 */
#region Directives
using DevExpress.Web.Mvc;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.UI.WebAdmin.MasterService;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Transactions;
using WebSite.Models.Extender;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.Deliveries;
using Galsavel.Milefen.Core.Infrastructure.ObjectValidation;
using Galsavel.Milefen.Core.Domain.Master;
using GALSAVEL.Milefen.Core.Domain.Municipality;
using Galsavel.Milefen.Core.Domain.Bank;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Infrastructure;
using DevExpress.DataAccess.Excel;
using Microsoft.Extensions.Configuration;
using DevExpress.XtraReports.UI;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.UI.WebAdmin.Service;
using Galsavel.Milefen.Core.Resource;
using Galsavel.Milefen.Core.Resource.Language;
using ExcelDataReader;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.UI.WebAdmin.Controllers.Payments;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Localization;
using WebSite.Services;
using Galsavel.Milefen.UI.WebAdmin.Service.BidService.Contract;
using Galsavel.Milefen.UI.WebAdmin.Service.ManufacturerService.Contract;
using Galsavel.Milefen.UI.WebAdmin.Service.BiddingWorkDataService.Contract;
using WebSite.Models.Master;
using WebSite.HelperFunctions.Language;
using Galsavel.Milefen.Core.Domain.Contract;
#endregion

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        /// <summary>
        /// Model binding fills files from the form field named files and BiddingID from the
        /// request. A missing file arrives as null and a missing id as Guid.Empty, and both are
        /// passed on unchecked.
        /// </summary>
        public async Task<JsonResult> ExecuteProductQualityUpdate(IFormFile files, Guid BiddingID)
        {

            // Nothing here catches exceptions, so any exception from the service propagates out of
            // the action.
            List<BiddingProduct<Guid>> products = await this._BiddingWorkDataService.ValidateFileExcel(auditLog, files, BiddingID);

            return Json(products);
        }
    }
}
