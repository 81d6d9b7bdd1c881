/*
 * Save_ creates or edits a contract and then records which suppliers are linked to it. The company
 * comes from the first of the current user's role settings. The company's "Editable contracts"
 * feature value decides whether the links come from the awarded options of the linked bidding or
 * only from the supplier chosen in the form. Customer and Supplier serve combo-box searches and
 * wrap the matches in a Kendo DataSourceResult.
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
using WebSite.Filters;
using Galsavel.Milefen.UI.Services.IService;
using Microsoft.Extensions.Localization;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Contract;
using WebSite.Models.Extender;
using Galsavel.Milefen.Core.Domain.Membership;
using Kendo.Mvc.Extensions;
using Galsavel.Milefen.Core.Domain.Feature;

namespace WebSite.Controllers.Contract
{
    public partial class ContractSystemController : BaseController
    {
        #region actions
        [HttpPost]
        public async Task<IActionResult> Save_(ContractViewModel _contractViewModel)
        {
            DomainObjectRole<Guid> settings = new DomainObjectRole<Guid>();
            // The settings are the current user's role settings, and CompanyID comes from the
            // first one. An empty list leaves settings null, and setting CompanyID later throws.
            GridResult<DomainObjectRole<Guid>> listsettings = await _domainObjectRoleService.GetListByExpression(auditLog, Roles.GetMySettings());
            settings = listsettings.Data.FirstOrDefault();

            if (Guid.Empty.Equals(_contractViewModel.ContractSupplierID))
            {
                _contractViewModel.ContractSupplierID = null;
            }

            // The feature is matched by the name "Editable contracts" together with the contract's
            // CompanyContractTypeID.
            var biddingSettings = await _BiddingFeatureConfigurationCompanyService.GetListByExpression(auditLog, x => x.Feature.FeatureName == "Editable contracts" && x.CompanyContractTypeID == _contractViewModel.CompanyContractTypeID);
            // The "Editable contracts" setting for this company contract type decides how
            // suppliers are recorded. When true, every supplier with an awarded option in the
            // bidding is linked to the contract. When false, or when the setting is missing, only
            // the supplier picked in the form is linked.
            bool editable = Convert.ToBoolean(biddingSettings.Data.FirstOrDefault()?.FeatureConfigurationCompanyValue);

            #region Add
            // An empty ContractID means a new contract. Any other value is treated as an edit of
            // an existing one.
            if (Guid.Empty.Equals(_contractViewModel.ContractID))
            {
                // The contract type is looked up by the name "CONSUMABLE CONTRACT", and .Result
                // waits for that lookup.
                var ContractTypeDefault = _servicecontracttype.GetAddOrSearchTypeId(auditLog, "CONSUMABLE CONTRACT").Result;
                _contractViewModel.ContractID = Guid.NewGuid();
                _contractViewModel.ContractActive = true;
                _contractViewModel.ContractCreationDate = DateTime.Now;
                _contractViewModel.ContractTypeID = ContractTypeDefault.ContractTypeID;
                _contractViewModel.ContractStatusID = Active.ToString().ToGuid();
                _contractViewModel.CompanyID = settings.CompanyID;

                // With a bidding attached, its award amount is copied onto the contract. If the
                // bidding is not found, the amount is cleared to null.
                if (_contractViewModel.BiddingID != null)
                {
                    var bidding = await _unitOfWork.BiddingRepository.GetByIDAsync(_contractViewModel.BiddingID);
                    if (bidding != null)
                        _contractViewModel.ContractAwardAmount = bidding.BiddingAwardAmount;
                    else
                        _contractViewModel.ContractAwardAmount = null;
                }

                // The contract is saved before the supplier links are built, because those links
                // reference its ContractID.
                await _service.Save(auditLog, _contractViewModel.ContractID, _contractViewModel);

                List<ContractSupplier<Guid>> _suppliers = new List<ContractSupplier<Guid>>();

                if (editable)
                {
                    var award = await _BiddingOfferSupplierAwardedOptionService.GetListByExpression(auditLog, x => x.BiddingOfferSupplier.BiddingID == _contractViewModel.BiddingID);

                    // ContractSupplierBiddingOfferStatus is true only for the supplier chosen in
                    // the form. For example, with suppliers A and B awarded and B chosen, A is
                    // linked with false and B with true.
                    foreach (string supplierId in award.Data.Select(x => x.BiddingOfferSupplier.SupplierID).Distinct())
                    {
                        ContractSupplier<Guid> _contractSupplier = new ContractSupplier<Guid>()
                        {
                            ContractSupplierID = Guid.NewGuid(),
                            ContractSupplierBiddingOfferStatus = supplierId == _contractViewModel.ContractSupplierID,
                            ContractSupplierMessageState = false,
                            ContractID = _contractViewModel.ContractID,
                            SupplierID = supplierId.ToGuid()
                        };

                        _suppliers.Add(_contractSupplier);
                    }
                }
                else
                    _suppliers.Add(new ContractSupplier<Guid>()
                    {
                        ContractSupplierID = Guid.NewGuid(),
                        ContractSupplierBiddingOfferStatus = true,
                        ContractSupplierMessageState = false,
                        ContractID = _contractViewModel.ContractID,
                        SupplierID = _contractViewModel.ContractSupplierID.ToGuid()
                    });
                    

                // All new links are saved in one call.
                await _contractSupplierService.Save(auditLog, string.Empty, _suppliers);

                return Json(new { success = true, description = string.Empty });
            }
            #endregion
            #region Edit
            else
            {
                // Each edit resets ContractCreationDate to the current time and sets the status
                // back to active.
                _contractViewModel.ContractCreationDate = DateTime.Now;
                _contractViewModel.ContractStatusID = Active.ToString().ToGuid();
                _contractViewModel.CompanyID = settings.CompanyID;

                if (_contractViewModel.BiddingID != null)
                {
                    // Unlike the add path, a bidding that is not found leaves the existing award
                    // amount untouched.
                    var bidding = await _unitOfWork.BiddingRepository.GetByIDAsync(_contractViewModel.BiddingID);
                    if (bidding != null)
                        _contractViewModel.ContractAwardAmount = bidding.BiddingAwardAmount;
                }

                await _service.Edit(auditLog, _contractViewModel.ContractID, _contractViewModel);

                List<ContractSupplier<Guid>> _suppliers = new List<ContractSupplier<Guid>>();

                if (editable)
                {
                    var award = await _BiddingOfferSupplierAwardedOptionService.GetListByExpression(auditLog, x => x.BiddingOfferSupplier.BiddingID == _contractViewModel.BiddingID);
                    
                    // As in the add path, a supplier with several awarded options is looked up
                    // and added once.
                    foreach (var supplier in award.Data.DistinctBy(x => x.BiddingOfferSupplier.SupplierID))
                    {
                        // For each awarded supplier, the existing link to this contract is looked
                        // up. If none exists, a new link is built.
                        var contractSupplier = await _contractSupplierService.GetListByExpression(auditLog, _contract => _contract.ContractID == _contractViewModel.ContractID && _contract.SupplierID == supplier.BiddingOfferSupplier.SupplierID.ToGuid());

                        Boolean ExistsSupplier = contractSupplier.Data.Count > 0 ;

                        if (!ExistsSupplier)
                        {
                            ContractSupplier<Guid> _contractSupplier = new ContractSupplier<Guid>()
                            {
                                ContractSupplierID = Guid.NewGuid(),
                                ContractSupplierBiddingOfferStatus = supplier.BiddingOfferSupplier.SupplierID == _contractViewModel.ContractSupplierID,
                                ContractSupplierMessageState = false,
                                ContractID = _contractViewModel.ContractID,
                                SupplierID = supplier.BiddingOfferSupplier.SupplierID.ToGuid()
                            };

                            _suppliers.Add(_contractSupplier);
                        }
                        else
                        {
                            // An existing link keeps its ID and gets its offer status updated. If
                            // several links exist, only the first is used.
                            contractSupplier.Data.FirstOrDefault().ContractSupplierBiddingOfferStatus = supplier.BiddingOfferSupplier.SupplierID == _contractViewModel.ContractSupplierID;

                            _suppliers.Add(contractSupplier.Data.FirstOrDefault());
                        }
                    }
                }
                else
                {
                    // Links for the chosen supplier are all set to true, or a new link is created
                    // if there are none. Links to other suppliers are not changed.
                    var contractSupplier = await _contractSupplierService.GetListByExpression(auditLog, _contract => _contract.ContractID == _contractViewModel.ContractID && _contract.SupplierID == _contractViewModel.ContractSupplierID.ToGuid());

                    if (contractSupplier.Data.Count > 0)
                    {
                        foreach (var item in contractSupplier.Data)
                        {
                            item.ContractSupplierBiddingOfferStatus = true;
                            _suppliers.Add(item);
                        }                        
                    }
                    else
                    {
                        _suppliers.Add(new ContractSupplier<Guid>()
                        {
                            ContractSupplierID = Guid.NewGuid(),
                            ContractSupplierBiddingOfferStatus = true,
                            ContractSupplierMessageState = false,
                            ContractID = _contractViewModel.ContractID,
                            SupplierID = _contractViewModel.ContractSupplierID.ToGuid()
                        });
                    }
                    
                }

                // New links and updated existing links go to Edit together in one list.
                await _contractSupplierService.Edit(auditLog, _suppliers.AsEnumerable());

                return Json(new { success = true, description = string.Empty });
            }
            #endregion
        }
        #endregion

        #region FormCombo
        public ActionResult Customer(string text)
        {
            GridResult<Core.Domain.Company.Customer<Guid>> list =
            _servicecustomer.GetList(auditLog, new GridOptions { SearchFilters = new List<SearchFilter> { new SearchFilter("CustomertCode;CustomerName", text, SearchOperator.Contains) } }).Result;
            var dataSourceResult = new DataSourceResult
            {
                Data = list.Data,
                Total = list.Total
            };
            return Json(dataSourceResult);
        }

        public ActionResult Supplier(string text)
        {
            // Same search pattern as Customer, run against SupplierCode and SupplierName.
            GridResult<Core.Domain.Company.Supplier<Guid>> list = _service.getSupplierList(auditLog, string.Empty, new GridOptions { SearchFilters = new List<SearchFilter> { new SearchFilter("SupplierCode;SupplierName", text, SearchOperator.Contains) } }).Result;
            foreach (Core.Domain.Company.Supplier<Guid> _supplier in list.Data)
            {
                // SupplierText is built as code and name joined by a hyphen, for example
                // "S01-Norte", for the combo box to display.
                _supplier.SupplierText = String.Format("{0}-{1}", _supplier.SupplierCode, _supplier.SupplierName);
            }

            var dataSourceResult = new DataSourceResult
            {
                Data = list.Data,
                Total = list.Total
            };
            return Json(dataSourceResult);
        }
        #endregion
    }
}
