/*
 * Adds to the bidding controller a POST action for a grid's edit of one bidding product. It binds
 * the grid request and the edited product, then delegates to UpdateForm with the verb "Post". It
 * returns whatever result UpdateForm produces, with no further logic.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.ServiceModel;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Models.Extender;
using Microsoft.Extensions.Configuration;
using ClosedXML.Excel;
using OfficeOpenXml;
using DataTable = System.Data.DataTable;
using ExcelDataReader;
using Kendo.Mvc.UI;
using Kendo.Mvc.Extensions;
using Microsoft.Rest;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Microsoft.PowerBI.Api.V2;
using Microsoft.PowerBI.Api.V2.Models;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        /// <summary>
        /// AcceptVerbs limits the action to POST. The DataSourceRequest attribute makes the grid
        /// binder read paging, sorting and filter state from the posted form, and the model binds
        /// from the other fields.
        /// </summary>
        [AcceptVerbs("Post")]
        public async Task<IActionResult> UpdateBiddingWorkData([DataSourceRequest]DataSourceRequest request,
                Galsavel.Milefen.Core.Domain.Bidding.BiddingProduct<Guid> model)
        {
            
            return await UpdateForm(model,"Post", request);
        }
    }
}
