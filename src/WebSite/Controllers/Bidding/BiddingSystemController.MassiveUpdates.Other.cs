/*
 * Two actions start a product-quality export and a rehabilitate export for the given Id, the
 * second with a simulation flag. Both answer with the JSON string "Ok" and read nothing back from
 * the export call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.BiddingProduct;
using Galsavel.Milefen.Core.Domain.Provider;
using Galsavel.Milefen.Core.Domain.Shopper;
using Galsavel.Milefen.Core.Domain.ProductCategory;
using Galsavel.Milefen.Core.Domain.CreateAward;
using Galsavel.Milefen.Core.Domain.CreateOffer;
using System.Data;
using Galsavel.Milefen.Core.Domain.BiddingOfferSupplier;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        /// <summary>
        /// Passes the Id to ExecuteExportProductQualityMassive and then replies "Ok", so the reply
        /// does not say whether the export succeeded.
        /// </summary>
        public async Task<IActionResult> ExportProductQualityMassive(Guid Id)
        {
            ExecuteExportProductQualityMassive(Id);

            return Json("Ok");
        }

        /// <summary>
        /// IsSimulated is passed through to the export unchanged, and the reply is the same "Ok"
        /// either way.
        /// </summary>
        public async Task<IActionResult> ExportRehabilitateMassive(Guid Id, Boolean IsSimulated)
        {
            ExecuteExportRehabilitateMassive(Id, IsSimulated);
            return Json("Ok");
        }
    }
}
