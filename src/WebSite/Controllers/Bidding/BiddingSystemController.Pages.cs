/*
 * Serves the bidding screens as partial views: each action builds a BiddingViewModel and fills
 * MemberShip from the membership service, passing the audit log, the caller's role, the Order
 * module and a view-specific Vistas value. The list and reports pages also turn the "Err" session
 * string into the model's Error flag. The actions that take an Id fetch the bidding through
 * _serviceBidding and derive flags from its status. Pages with manufacturer inputs get the
 * manufacturer list through ViewBag. Service faults become status 505 with the fault message, and
 * any other exception becomes status 500.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        public async Task<IActionResult> BiddingView()
        {
            try
            {
                var model = new Models.Extender.BiddingViewModel();
                // A missing session key yields null, so only the exact string "Error" turns the
                // flag on and any other value, null included, clears it.
                var ErrorSession = HttpContext.Session.GetString("Err");

		        if (ErrorSession == "Error") {
		        	model.Error = true;
		        }else{
		        	model.Error = false;
		        }
                // Each action passes its own Vistas value, so the membership data matches the page
                // being rendered.
                model.MemberShip = await _serviceMemberShip.GetInformation(this.auditLog, User.GetADUserRole(), Modulos.Order, Vistas.Bidding_System);
                // Cargar manufactura
                ViewBag.Manufacturer = _ManufacturerService.ManufacturerList;
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // The typed fault catch must sit before the general one, which would otherwise
                // take it; the caller gets only the fault message.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> BiddingSystemReports([FromForm]Models.Extender.BiddingViewModel model)
        {
            try
            {
                var model2 = new Models.Extender.BiddingViewModel();
                var ErrorSession = HttpContext.Session.GetString("Err");

		        if (ErrorSession == "Error") {
		        	model2.Error = true;
		        }else{
		        	model2.Error = false;
		        }
                
				// Same flow as BiddingView but with the reports view id and no manufacturer list.
				model2.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Order, Vistas.Bidding_System_Reports);
                return PartialView(model2);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
        
        public async Task<IActionResult> InformationModal(Guid Id, bool Visible)
        {
            try
            {

                // Cargar manufactura
                ViewBag.Manufacturer = _ManufacturerService.ManufacturerList;
				var model = new Models.Extender.BiddingViewModel();
				// Identifier and BiddingID both carry the same Id, and SubTabVisible passes the
				// caller's flag straight to the view.
				model.Identifier = Id;
				model.BiddingID = Id;
				model.SubTabVisible = Visible;

				var objectData = await _serviceBidding.Get(this.auditLog, Id);

				// Only BiddingStatus is taken from the fetched bidding; if Get returns null,
				// reading it throws and the general catch answers 500.
				model.Domain = new Models.Extender.BiddingModel(){
					BiddingStatus = objectData.BiddingStatus,
				};

                model.MemberShip = await _serviceMemberShip.GetInformation(this.auditLog, User.GetADUserRole(), Modulos.Order, Vistas.Bidding_System_Info);

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> BiddingDetails(Guid Id, bool Visible)
        {
            try
            {

                // Cargar manufactura
                ViewBag.Manufacturer = _ManufacturerService.ManufacturerList;
				var model = new Models.Extender.BiddingViewModel();
				model.Identifier = Id;
				model.BiddingID = Id;
				model.SubTabVisible = Visible;

				var objectData = await _serviceBidding.Get(this.auditLog, Id);

				// StatusBidding starts true and is cleared only when the lock flag equals true, so
				// in this action true means the bidding is not locked.
				model.StatusBidding = true;

				if(objectData.BiddingStatus.BiddingStatusLock == true){
					model.StatusBidding = false;
				}

				model.MemberShip = await _serviceMemberShip.GetInformation(this.auditLog, User.GetADUserRole(), Modulos.Order, Vistas.Bidding_System_Details);
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> BiddingTabs(Guid Id)
        {
            try
            {
				var model = new Models.Extender.BiddingViewModel();

				var objectData = await _serviceBidding.Get(this.auditLog, Id);
				// The flag is set the opposite way from BiddingDetails: here true means the
				// bidding is locked.
				if(objectData.BiddingStatus.BiddingStatusLock == true){
					model.StatusBidding = true;
				}else{
		        	model.StatusBidding = false;
				}
				model.BiddingID = Id;
				model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Order, Vistas.Bidding_System_Tabs);
				// Unlike the other Id actions, this one sets neither Identifier nor the
				// manufacturer list in ViewBag.
				return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
    }
}
