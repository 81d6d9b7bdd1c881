/*
 * Serves the bidding controller's grid reads, two partial views and a batch save. Grid actions
 * take a Kendo DataSourceRequest, call a bidding service with the shared auditLog and return JSON
 * in DataSourceResult form. Most of them turn the request into service options through
 * CreateOptionsFromRequest, so the service does the paging and supplies the total. The view
 * actions load role-based membership information into a view model and catch their own errors as
 * status codes. The grid reads and the save rethrow errors to the caller.
 */
namespace WebSite.Controllers.Bidding
{
    #region Usings
    using System;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WebSite.Controllers;
    using Galsavel.Milefen.UI.Services;
    using Microsoft.AspNetCore.Mvc;
    using Kendo.Mvc.UI;
    using Kendo.Mvc.Extensions;
    using Galsavel.Milefen.Core.Infrastructure;
    using Newtonsoft.Json;
    using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
    using Galsavel.Milefen.Core.Domain.Bidding;
    using WebSite.Models.Extender;
    using System.Collections.Generic;
    using Galsavel.Milefen.Core.Domain.Company;
    using Galsavel.Milefen.Core.Data;
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.Extensions.Options;
    using System.Security.Claims;
    #endregion

    public partial class BiddingSystemController : BaseController
    {   
        /// <summary>
        /// Guid.Parse throws on a null or malformed itemId. Because the service gets null options,
        /// it returns the whole list, and ToDataSourceResult applies the grid's paging, sorting and
        /// filtering in memory.
        /// </summary>
        public async Task<IActionResult> _ReadBiddingByPodium([DataSourceRequest]DataSourceRequest request, string itemId)
        {
            try
            {
                GridResult<BiddingPodiumCriteria<Guid>> _gridObject = await _BiddingPodiumCriteriaService.GetListByIdOptionTwo(auditLog, Guid.Parse(itemId),null);

                return Json(_gridObject.Data.ToDataSourceResult(request));
                
                
            }
            catch (Exception ex)
            {
                
                throw;
            }
            
        }

        public async Task<IActionResult> _ReadBiddingBySupplier(Guid BiddingID, [DataSourceRequest]DataSourceRequest request)
        {
            try
            {
                // These field names are passed with the request to CreateOptionsFromRequest to
                // build the service options.
                var dtoList = new List<string>();
                dtoList.Add("SupplierName");
                dtoList.Add("SupplierTIN");

                GridResult<BiddingSupplier<Guid>> _gridObject = await _BiddingsupplierService.GetListByIdOptionTwo(auditLog, BiddingID, _GridInfraestructure.CreateOptionsFromRequest(request, dtoList));

                // The result is built by hand so that Total is the service's overall count and not
                // the size of the returned page, which keeps the Kendo pager correct.
                var gridTransporter = new DataSourceResult()
                {
                    Data = _gridObject.Data,
                    Total = _gridObject.Total
                };

                return Json(gridTransporter);
            }
            catch (Exception ex)
            {

                throw;
            }
        }


        /// <summary>
        /// IsPrivate picks the source. If true, the grid shows a supplier list stored in the
        /// current user's work data. If false, it shows approved company suppliers from the
        /// supplier service.
        /// </summary>
        public async Task<IActionResult> _ReadBiddingInvited([DataSourceRequest]DataSourceRequest request, bool IsPrivate)
        {
            try
            {

                if (IsPrivate)
                {
                    #region NEWDATASORUCE
                    GridResult<BiddingWorkData<Guid>> _gridObject1;
                    List<BiddingSupplier<Guid>> _lits = new List<BiddingSupplier<Guid>>();
                    var dtoList1 = new List<string>();
                    dtoList1.Add("SupplierName");

                    // The work data is looked up by the user's AD identifier under the
                    // "BiddingSupplier" key.
                    _gridObject1 = await _BiddingWorkDataService.GetListByOtherValues(auditLog, User.GetADIdentifier(), Guid.Empty, "BiddingSupplier", null);

                    // Each record's value is JSON for a supplier list. Every pass overwrites
                    // _lits, so only the last record's list is kept. With no records, _lits stays
                    // empty and an empty grid is returned.
                    foreach (BiddingWorkData<Guid > item in _gridObject1.Data)
                    {
                        _lits= Newtonsoft.Json.JsonConvert.DeserializeObject<List<BiddingSupplier<Guid>>>(item.BiddingWorkDataValue);
                    }
                    
                    // Every deserialized supplier is set active before it is returned. This branch
                    // ignores the request, so nothing is paged and Total is the full list count.
                    for (int i = 0; i < _lits.Count(); i++)
                    {
                        _lits[i].Supplier.IsActive = true;
                    }
                     
                    var gridTransporter1 = new DataSourceResult()
                    {
                        Data = _lits,
                        Total = _lits.Count
                    };

                    return Json(gridTransporter1);
                    #endregion
                }

                #region BACKUP
                    GridResult<BiddingWorkData<Guid>> _gridObject;
                    string backupid = "";
                    bool state = false;

                    // The last "BiddingDelete" work-data value for this user ends up in backupid.
                    _gridObject = await _BiddingWorkDataService.GetListByOtherValues(auditLog, User.GetADIdentifier(), Guid.Empty, "BiddingDelete", null);
                    foreach (BiddingWorkData<Guid > item in _gridObject.Data)
                    {
                        backupid = item.BiddingWorkDataValue;

                    }
                    // A non-empty value turns state to true, and state is passed to
                    // GetCompanySupplierByState.
                    if (backupid != "")
                    {
                        state = true;
                    }

                    var dtoList = new List<string>();
                    dtoList.Add("SupplierName");
                    dtoList.Add("SupplierTIN");
                    dtoList.Add("SupplierState");
                    // The supplier query is always made with IsApproved set to true.
                    bool IsApproved = true;
                    GridResult<CompanySupplier<Guid>> _gridSupplierObject;
                    _gridSupplierObject = await _companySupplierService.GetCompanySupplierByState(auditLog, IsApproved, _GridInfraestructure.CreateOptionsFromRequest(request, dtoList),state);

                    var gridTransporter = new DataSourceResult()
                    {
                        Data = _gridSupplierObject.Data,
                        Total = _gridSupplierObject.Total
                    };

                    return Json(gridTransporter);
                #endregion
            }
            catch (Exception ex)
            {

                throw;
            }
        }

        public async Task<IActionResult> _ReadBiddingIndex([DataSourceRequest]DataSourceRequest request, Guid BiddingStatusID, Guid CategoryID)
        {
            try
            {
                var dtoList = new List<string>();
                dtoList.Add("BiddingCode");
                dtoList.Add("BiddingName");
                dtoList.Add("BiddingComment");
                dtoList.Add("PurchaseMethodName");
                dtoList.Add("BiddingStatusOrder");
                dtoList.Add("BiddingStatusName");
                dtoList.Add("BiddingIsPrivate");
                dtoList.Add("BiddingEndDate");

                // Status and category ids come from the caller. The third filter value is always
                // an empty string.
                GridResult<Bidding<Guid>> _gridObject = await _serviceBidding.GetListByOtherValues(auditLog, BiddingStatusID,CategoryID,"", _GridInfraestructure.CreateOptionsFromRequest(request, dtoList));
                var gridTransporter = new DataSourceResult()
                {
                    Data = _gridObject.Data,
                    Total = _gridObject.Total
                };

                return Json(gridTransporter);
            }
            catch (Exception ex)
            {

                throw;
            }
        }
        public async Task<IActionResult> BidingSystemMenu(Guid Id)
        {
            try
            {

                // Identifier and BiddingID both carry the same Id.
                var model = new BiddingViewModel() { Identifier = Id, BiddingID =  Id };

                // Membership information is resolved for the user's role in the bidding module's
                // Licitaciones view.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.SistemaLicitaciones, Vistas.Licitaciones, null);

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> x)
            {

                // WCF faults return status 505 with only the fault message. Any other exception
                // returns 500 with the exception object as the body.
                return StatusCode(505, x.Message);
            }
            catch (Exception err)
            {
                return StatusCode(500, err);
            }
        }

        public async Task<IActionResult> _BiddingJuriesByIdOption(Guid Id)
        {
            try
            {

                var model = new BiddingOfferSupplierViewModel();

                // If Get returns null, the assignments below throw, and that exception ends in the
                // 500 branch.
                var current = await _BiddingOfferSupplier.Get(auditLog, Id);

                model.Domain = new BiddingOfferSupplierModel();
                model.Domain.BiddingSupplier = current.BiddingSupplier;
                model.Domain.BiddinOfferSupplierID = current.BiddinOfferSupplierID;
                model.Domain.BiddingProduct = current.BiddingProduct;
                model.Domain.BiddingSupplier = current.BiddingSupplier;

                model.Domain.RehabilitateDate = current.RehabilitateDate;
                model.Domain.RehabilitateReason = current.RehabilitateReason;

                // Membership here is resolved for the Evaluacion view, not for Licitaciones.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.SistemaLicitaciones, Vistas.Evaluacion, null);
                // HasContracts is copied from the offer's IsActive flag.
                model.HasContracts = current.IsActive;

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> x)
            {

                return StatusCode(505, x.Message);
            }
            catch (Exception err)
            {
                return StatusCode(500, err);
            }
        }

        public async Task<IActionResult> _SaveBiddingJurieSup(BiddingOfferSupplierViewModel model)
        {
            try
            {
                // Offers are added one by one in list order. If an add fails, the loop stops:
                // earlier adds stay in place and the error is rethrown. A null
                // BiddinOfferSuppliers list throws at once.
                foreach (BiddinOfferSupplier<Guid> Item in model.BiddinOfferSuppliers)
                {
                    await _BiddingOfferSupplier.Add(auditLog, Item);
                }

                // Success returns an empty 200 response.
                return Ok();
            }
            catch (Exception err)
            {
                throw;
            }
        }
    }
}
