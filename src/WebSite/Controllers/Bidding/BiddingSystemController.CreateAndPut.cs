/*
 * Serves a bidding edit form and moves a bidding to a finished status. Create loads the bidding
 * and the first company, stores the bidding id and a new token in session, and builds a
 * BiddingViewModel with flags, status choices, ids and membership data for a partial view. Put
 * reloads the bidding named in the posted model, replaces its status with the first status flagged
 * finished, records audit values and saves it. Service faults become status 505 and other
 * exceptions status 500.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure.Extensions;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using WebSite.Models.Extender;
using Action = Galsavel.Milefen.Core.Audit.Action;


namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        public async Task<IActionResult> Create(Guid Id)
        {
            try
            {
                HttpContext.Session.SetString("BiddingID", Id.ToString());
                // A fresh token is written on every call, replacing any token left in session by
                // an earlier call.
                HttpContext.Session.SetString("Token", Guid.NewGuid().ToString());

                var model = new BiddingViewModel() { Identifier = Id, BiddingID = Id };
               
                var response = await _serviceBidding.Get(auditLog, Id);
                var Company = await _CompanyService.GetFirst(auditLog);

                // CompanyType is true only when the first company returned is a logistic operator.
                if (Company.CompanyType.CompanyTypeLogisticOperator)
                    model.CompanyType = true;
                else
                    model.CompanyType = false;

                // BiddingFinished is set only when the status order equals 4; otherwise it keeps
                // the model's default.
                if (response.BiddingStatus.BiddingStatusOrder == 4)
                    model.BiddingFinished = true;

                // A locked status leaves the status list unset and StatusBidding false.
                if (response.BiddingStatus.BiddingStatusLock)
                    model.StatusBidding = false;
                else
                {
                    // The current status is appended to the response's own option list, so the
                    // list handed to the view holds the current status alongside its options.
                    response.BiddingStatus.BiddingStatusOption.Add(new Galsavel.Milefen.Core.Domain.IFF.BiddingStatus<Guid>()
                    {
                        BiddingStatusID = response.BiddingStatus.BiddingStatusID,
                        BiddingStatusName = response.BiddingStatus.BiddingStatusName,
                    });
                    model.lstbiddingstatus = response.BiddingStatus.BiddingStatusOption;
                    model.StatusBidding = true;
                }

                model.Domain = new BiddingModel
                {
                    BiddingID = response.BiddingID,
                    BiddingName = response.BiddingName,
                    BiddingCode = response.BiddingCode,
                    BiddingIsPrivate = response.BiddingIsPrivate,
                    BiddingHasEndPrice = response.BiddingHasEndPrice,
                    BiddingComment = response.BiddingComment,
                    BiddingItemsQuantity = response.BiddingItemsQuantity,
                    BiddingStartDate = response.BiddingStartDate,
                    BiddingEndDate = response.BiddingEndDate,
                    BiddingStatus = response.BiddingStatus,
                    Currency = response.Currency,
                    PaymentMethod = response.PaymentMethod,
                    PurchaseMethod = response.PurchaseMethod,
                    BiddingCreationDate = response.BiddingCreationDate,
                    BiddingCreationUser = response.BiddingCreationUser
                };

                // An empty BiddingID leaves all five id fields at Guid.Empty.
                if (response.BiddingID == Guid.Empty)
                {
                    model.BiddingStatusID = Guid.Empty;
                    model.CurrencyID = Guid.Empty;
                    model.PaymentMethodID = Guid.Empty;
                    model.BiddingTypeID = Guid.Empty;
                    model.PurchaseMethodID = Guid.Empty;
                }
                else
                {
                    // BiddingTypeID is not assigned in this branch, and these lines read status,
                    // currency, payment and purchase method from the response.
                    model.BiddingStatusID = response.BiddingStatus.BiddingStatusID;
                    model.CurrencyID = response.Currency.CurrencyID;
                    model.PaymentMethodID = response.PaymentMethod.PaymentMethodID;
                    model.PurchaseMethodID = response.PurchaseMethod.PurchaseMethodID;
                }
                // Permissions for the edit view and the list view are fetched separately for the
                // same user role.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Logistic, Vistas.BiddingSystemEdit, null);
                model.MemberShipAddBidding = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Logistic, Vistas.BiddingSystemList, null);
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> exc) 
            {
                return StatusCode(505, exc.Message);
            }
                catch (Exception ex)
            {
                return StatusCode((int)HttpStatusCode.InternalServerError, ex);
            }
        }

        [HttpPut]
        public async Task<IActionResult> Put([FromBody] BiddingViewModel model)
        {
            // Only Domain.BiddingID is read from the posted model; the rest of the saved bidding
            // comes from this fresh read.
            var response = await _serviceBidding.Get(auditLog, model.Domain.BiddingID);

            var responseBS = await _BiddingStatusService.GetList(auditLog, null);

            // FirstOrDefault yields null when no status is flagged finished, and that null is then
            // assigned as the bidding's status.
            var Finished = responseBS.Data.Where(bs => bs.BiddingStatusFinished).FirstOrDefault();

            response.BiddingStatus = Finished;

            // Only the audit and update steps sit inside this try, so exceptions from the two
            // reads above are not mapped to 505 or 500 here.
            try
            {
                // The audit entry is filled with entity, action, fact and user email before Update
                // receives it.
                auditLog.SetValues(auditLog, Entity.tbb_bidding, Action.Inserted, Fact.InformationLog, User.GetADUserEmail());

                await _serviceBidding.Update(auditLog, response);

                // The posted model is echoed back unchanged, not the saved entity.
                return Json(model);
            }
            catch (FaultException<ExceptionDetail> exc)
            {
                return StatusCode(505, exc.Message);
            }
            catch (Exception exc)
            {
                // Other errors come back with status 500 and the exception as the body.
                return StatusCode((int)HttpStatusCode.InternalServerError, exc);
            }
        }
    }
}
