/*
 * Serves the bid summary partial view and two Kendo grid data endpoints for a bid's products.
 * _BiddingSummary loads the bid, flags locked products when concurrence rows exist under its code,
 * and attaches two membership lookups for the user's role. GetProductsOffered returns a page of
 * the bid's offered products. GetProductsToEvaluation either replays a product list kept in
 * session after an error flag, or gathers products from the user's work data and from the draft
 * bid it points to, collecting them in _listproducts before normalizing and returning them.
 */
using Galsavel.Milefen.Core;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Concurrence;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

namespace WebSite.Controllers.Bidding
{
	public partial class BiddingSystemController : BaseController
	{
		public async Task<IActionResult> _BiddingSummary(System.Guid Id)
		{
			try
			{
				Models.Extender.BiddingViewModel oBiddingSummaryViewModel = new Models.Extender.BiddingViewModel();
				oBiddingSummaryViewModel.Identifier = Id;
				oBiddingSummaryViewModel.BiddingID = Id;

				Galsavel.Milefen.Core.Domain.Bidding.Bidding<System.Guid> OneEntityBidding = await _serviceBidding.Get(auditLog, Id);

				// Any concurrence row under the bid code sets HasLockProducts; with none, the
				// model's default value is left in place.
				GridResult<Galsavel.Milefen.Core.Domain.Concurrence.Concurrence<System.Guid>> Concurrence = await _ConcurrenceService.GetByCode(auditLog, OneEntityBidding.BiddingCode, null);

				oBiddingSummaryViewModel.BiddingCode = OneEntityBidding.BiddingCode;
				if (Concurrence.Data.Count() != 0)
				{
					oBiddingSummaryViewModel.HasLockProducts = true;
				}

				// Two lookups for the same role: one for the Pujas module's Define view, one for
				// the Principal module's Principal view.
				oBiddingSummaryViewModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Pujas, Vistas.Define, null);
				oBiddingSummaryViewModel.MemberShipAux = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Principal, Vistas.Principal, null);

				return PartialView(oBiddingSummaryViewModel);
			}
			catch (FaultException<System.ServiceModel.ExceptionDetail> x)
			{
				// Service faults are answered with status 505 and only their message; any other
				// exception gives status 500.
				return StatusCode(505, x.Message);
			}
			catch (Exception x)
			{
				return StatusCode(500, x);
			}
		}

		public async Task<IActionResult> GetProductsOffered([DataSourceRequest] DataSourceRequest request, Guid BiddingID)
		{
			// Columns the grid's free-text search is applied to when the request is turned into
			// service options.
			List<string> textsearch = new List<string>() { "ProductSKU", "ProductName", "CategoryName", "BiddingProductDeliveryDate", "BiddingProductQuantity", "BiddingProductComment" };
			GridResult<BiddingProduct<System.Guid>> Result = await _service.GetListByOtherValues(auditLog, BiddingID, Guid.Empty, "Ofertados", _GridInfraestructure.CreateOptionsFromRequest(request, textsearch));

			DataSourceResult result = new DataSourceResult
			{
				Data = Result.Data,
				Total = Result.Total
			};

			return Json(result);
		}

		public async Task<IActionResult> GetProductsToEvaluation([DataSourceRequest] DataSourceRequest request)
		{
			// When an earlier step left the "Err" flag at "Error", the grid is refilled from the
			// product list kept in session, while it has not yet been served, instead of from
			// stored work data.
			if (HttpContext.Session.GetString("Err") == "Error" && HttpContext.Session.GetString("Productss") != "\"\"")
			{
				// Overwriting the entry with a serialized empty string stores the exact text the
				// check above compares against, so the session list is served only once.
				GridResult<BiddingProduct<System.Guid>> products = JsonConvert.DeserializeObject<GridResult<BiddingProduct<System.Guid>>>(HttpContext.Session.GetString("Productss"));
				HttpContext.Session.SetString("Productss", JsonConvert.SerializeObject(string.Empty));

				foreach (BiddingProduct<Guid> item in products.Data)
				{
					if (item.BiddingProductComment == null)
						item.BiddingProductComment = "";
				}

				// Paging, sorting and filtering are applied in memory to the deserialized list.
				return Json(products.Data.ToDataSourceResult(request));
			}

			// Each "BiddingProductIndividual" row of the user's work data holds a JSON array of
			// products, and every element is appended.
			GridResult<BiddingWorkData<System.Guid>> result = await _BiddingWorkDataService.GetListByOtherValues(auditLog, User.GetADIdentifier(), Guid.Empty, "BiddingProductIndividual");

			GridResult<BiddingProduct<System.Guid>> id = new GridResult<BiddingProduct<System.Guid>>
			{
				Total = 0
			};

			if (result.Data.ToList().Count != 0)
			{
				foreach (BiddingWorkData<Guid> item in result.Data)
				{
					foreach (BiddingProduct<Guid> allitems in JsonConvert.DeserializeObject<List<BiddingProduct<Guid>>>(item.BiddingWorkDataValue))
					{
						_listproducts.Add(allitems);
					}
				}
			}


			GridResult<BiddingWorkData<System.Guid>> resultProduct = await _BiddingWorkDataService.GetListByOtherValues(auditLog, User.GetADIdentifier(), Guid.Empty, "BiddingProduct");

			Guid BiddingWorkDataID = Guid.Empty;

			// If several "BiddingProduct" rows exist, the last one's value wins; each value must
			// parse as a Guid, or Guid.Parse throws.
			foreach (BiddingWorkData<Guid> item in resultProduct.Data)
			{
				BiddingWorkDataID = Guid.Parse(item.BiddingWorkDataValue);
			}

			// The rows of a file read into session "Productss" reach the draft through ProcessData,
			// so they are listed from the draft above and not read again from the session.
			if (BiddingWorkDataID != Guid.Empty)
			{
				GridResult<BiddingProduct<Guid>> resultp = await _service.GetListByOtherValues(auditLog, BiddingWorkDataID, Guid.Empty, "");

				if (resultp.Data.ToList().Count != 0)
				{
					foreach (BiddingProduct<Guid> item in resultp.Data)
					{
						_listproducts.Add(item);
						// The identifier of each draft product is overwritten with the first work
						// data row's ID.
						item.Identifier = resultProduct.Data.ElementAt(0).BiddingWorkDataID;
					}
				}

				// "NoError" is set only when a draft was found, which turns off the session replay
				// path on later calls.
				HttpContext.Session.SetString("Err", "NoError");
			}

			foreach (BiddingProduct<Guid> item in _listproducts)
			{
				if (item.BiddingProductComment == null)
					item.BiddingProductComment = "";

				// DateTime.MinValue is replaced with null, so the grid receives no date for that
				// product.
				if (item.BiddingProductDeliveryDate == DateTime.MinValue)
					item.BiddingProductDeliveryDate = null;
			}

			resultProduct = null;

			return Json(_listproducts.ToDataSourceResult(request));
		}
	}
}
