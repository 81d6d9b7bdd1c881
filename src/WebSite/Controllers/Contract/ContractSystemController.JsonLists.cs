/*
 * Serves JSON data for contract screens: a name-and-ID combo of contract types, and Kendo grid
 * rows for contracts, their products, customers, categories, participants, awards and supplier
 * offers. Some actions pass the grid request to a service through
 * _GridInfraestructure.CreateOptionsFromRequest, along with the names of searchable fields. They
 * then copy the service's Data and Total into a DataSourceResult. The other actions load a whole
 * list from a service and let ToDataSourceResult page, sort and filter it in memory. Every service
 * call receives auditLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain;
using Kendo.Mvc.UI;
using Microsoft.Extensions.Localization;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Contract;
using WebSite.Models.Extender;
using Galsavel.Milefen.Core.Domain.Membership;
using Kendo.Mvc.Extensions;
using Galsavel.Milefen.Core.Domain.Feature;
using Core = Galsavel.Milefen.Core;

namespace WebSite.Controllers.Contract
{
    public partial class ContractSystemController : BaseController
    {
        #region list-combo
        /// <summary>
        /// Pairs each contract type's name with its ID, in the order of listcontracttype.Data.
        /// Duplicate names stay as separate pairs, and empty data yields an empty JSON array.
        /// </summary>
        private ActionResult combo_contracttype_(string filterValue, GridResult<ContractType<Guid>> listcontracttype)
        {
            List<KeyValuePair<string, Guid>> listcombo = new List<KeyValuePair<string, Guid>>();
            foreach (ContractType<Guid> _contracttype in listcontracttype.Data)
            {
                listcombo.Add(new KeyValuePair<string, Guid>(_contracttype.ContractTypeName, _contracttype.ContractTypeID));
            }
            return Json(listcombo);
        }

        public async Task<IActionResult> JsonListBiddingOfferSupplier_([DataSourceRequest]DataSourceRequest request, Guid BiddingID, Guid ProductID)
        {
            GridResult<BiddinOfferSupplier<Guid>> list = await _BiddingOfferSupplier
                .GetListByOtherValues(auditLog, BiddingID, ProductID);

            List<BiddinOfferSupplier<Guid>> listF = new List<BiddinOfferSupplier<Guid>>();

            listF = list.Data.ToList();
            // Keeps only offers whose awarded option ID is set. This runs before
            // ToDataSourceResult, so the grid's total and pages count only the kept offers.
            listF.RemoveAll(bos => bos.AwardedOption.AwardedOptionID == Guid.Empty);

            return Json(listF.ToDataSourceResult(request));
        }

        public async Task<IActionResult> JsonList_([DataSourceRequest]DataSourceRequest request,Guid contractStatusId)
        {
            // These are the fields the grid's search may match. They go with the request to
            // CreateOptionsFromRequest, which builds the options the service receives.
            List<String> fieldSearchs = new List<string>()
                    {
                        "ContractCode",
                        "ContractName",
                        "BiddingName",
                        "ContractEndDate",
                        "ContractStatusName","SupplierName"
                    };
            var list = await _service.GetListParent(auditLog, contractStatusId, _GridInfraestructure.CreateOptionsFromRequest(request, fieldSearchs));

            // Total comes from the service rather than from counting Data, so the grid's pager
            // reflects the service's count even when Data holds only one page.
            var dataSourceResult = new DataSourceResult
            {
                Data = list.Data,
                Total = list.Total
            };

            return Json(dataSourceResult);
        }

        public async Task<IActionResult> JsonListProduct_([DataSourceRequest]DataSourceRequest request, Guid itemId)
        {
            List<String> fieldSearchs = new List<string>()
                    {
                        "ProductSKU", "ProductName", "CategoryName", "ContractProductDeliveryDate","ContractProductComment","ContractProductLock"
                    };
            // Follows the same pattern as JsonList_, keyed on itemId, with the listed product
            // fields searchable.
            var list = await _serviceproduct.GetListParent(auditLog, itemId, _GridInfraestructure.CreateOptionsFromRequest(request, fieldSearchs));

            var dataSourceResult = new DataSourceResult
            {
                Data = list.Data,
                Total = list.Total
            };

            return Json(dataSourceResult);
        }
        public async Task<IActionResult> JsonListCustomer_([DataSourceRequest]DataSourceRequest request, Guid itemId)
        {
            List<String> fieldSearchs = new List<string>()
                    {
                        "CustomerName"
                    };
            // Follows the same pattern, keyed on itemId; only CustomerName is searchable.
            var list = await _servicecustomer.GetListParent(auditLog, itemId, _GridInfraestructure.CreateOptionsFromRequest(request, fieldSearchs));

            var dataSourceResult = new DataSourceResult
            {
                Data = list.Data,
                Total = list.Total
            };

            return Json(dataSourceResult);
        }

        public async Task<IActionResult> JsonListCategory_([DataSourceRequest]DataSourceRequest request, Guid itemId)
        {
            List<String> fieldSearchs = new List<string>()
                    {
                        "CategoryName"
                    };
            // Follows the same pattern, keyed on itemId; only CategoryName is searchable.
            var list = await _servicecategory.GetListParent(auditLog, itemId, _GridInfraestructure.CreateOptionsFromRequest(request, fieldSearchs));

            var dataSourceResult = new DataSourceResult
            {
                Data = list.Data,
                Total = list.Total
            };

            return Json(dataSourceResult);
        }

        public async Task<IActionResult> JsonListParticipants_([DataSourceRequest]DataSourceRequest request, Guid BiddingID, Guid ContractID)
        {
            // Loads participants for a bidding and contract pair through GetListParent2. The
            // request's paging, sorting and filtering are then applied in memory to the whole
            // list.
            GridResult<JoinContract<Guid>> list = await _ServiceJoinContract.GetListParent2(auditLog, BiddingID, ContractID);

            return Json(list.Data.ToDataSourceResult(request));
        }
        
        public async Task<IActionResult> JsonListBiddingAward_([DataSourceRequest]DataSourceRequest request, Guid BiddingID)
        {
            // Loads contracts for the bidding through GetListParentOption and applies the grid
            // request in memory, like the participants list.
            GridResult<Core.Domain.Contract.Contract<Guid>> list = await _service.GetListParentOption(auditLog, BiddingID);

            return Json(list.Data.ToDataSourceResult(request));
        }

        /// <summary>
        /// This overload takes only ContractID, bound from the last route segment, as in
        /// ContractSystem/JsonListParticipants_/{ContractID}. It calls GetListParent instead of
        /// GetListParent2.
        /// </summary>
        [Route("[controller]/[action]/{ContractID}")]
        public async Task<IActionResult> JsonListParticipants_([DataSourceRequest]DataSourceRequest request, Guid ContractID)
        {
            GridResult<JoinContract<Guid>> list = await _ServiceJoinContract.GetListParent(auditLog, ContractID);

            return Json(list.Data.ToDataSourceResult(request));
        }
        #endregion
    }
}
