/*
 * Handles the screens that attach customers to a bidding. Customers are either written straight to
 * the bidding through the customer service, or kept as a JSON list in a per-user work-data row
 * under the entity name "BiddingCustomer". The work-data actions read that row, check for a
 * repeated CustomerID, and then insert or update it. Validation and duplicate messages come back
 * with status 505, and other exceptions with status 500. A further action builds the partial view
 * model for the brokers grid from the bidding's lock state and membership information.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Customer;
using WebSite.Models.Extender;
using Newtonsoft.Json;
using Core = Galsavel.Milefen.Core;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {


        /// <summary>
        /// Metodo que agrega un nuevo cliente a una participacion ya existente
        /// </summary>
        public async Task<IActionResult> AddCustomerService(BiddingCustomerViewModel model)
        {
            // Starting with an empty list means the insert branch below is taken when no stored
            // row exists.
            var biddingsWorkData = new List<BiddingCustomer<Guid>>();
            // Reads the current user's work-data rows for the "BiddingCustomer" entity, with
            // Guid.Empty and null passed as the remaining filters.
            var models = (await _BiddingWorkDataService.GetListByOtherValues(auditLog, User.GetADIdentifier(), Guid.Empty, "BiddingCustomer", null)).Data;
            var idWorkData = Guid.Empty;
            model.Domain.Bidding = new Core.Domain.Bidding.Bidding<Guid>() { BiddingID = model.BiddingID };
            // The customer is looked up so its name is stored in the work-data JSON, not only its
            // ID.
            var customer = await _CustomerService.Get(auditLog, model.CustomerID);
            model.Domain.Customer = new Core.Domain.Customer.Customer<Guid>() { CustomerID = model.CustomerID, CustomerName = customer.CustomerName };
            // Each pass overwrites both the list and the row ID, so when several rows come back
            // only the last one's contents and ID are kept.
            foreach (var workData in models)
            {
                biddingsWorkData = JsonConvert.DeserializeObject<List<BiddingCustomer<Guid>>>(workData.BiddingWorkDataValue);
                idWorkData = workData.BiddingWorkDataID;
            }
            try
            {

                // No stored customers: a new row is created without an ID and holds a one-item
                // list with this customer.
                if (biddingsWorkData.Count == 0)
                {
                    biddingsWorkData.Add(model.Domain);
                    var biddingWorkData = new BiddingWorkData<Guid>()
                    {
                        BiddingWorkDataEntity = "BiddingCustomer",
                        BiddingWorkDataUserID = User.GetADIdentifier(),
                        BiddingWorkDataValue = JsonConvert.SerializeObject(biddingsWorkData)
                    };
                    // The audit values are set before the service call that they describe.
                    auditLog.SetValues(auditLog, Entity.BiddingWorkDatas, Core.Audit.Action.Insert, Fact.ClickEvent, User.GetADUserEmail());
                    await _BiddingWorkDataService.Add(auditLog, biddingWorkData);
                }
                else
                {
                    // The duplicate check compares only CustomerID across the whole list, whatever
                    // the BiddingID. A match returns 505 and nothing is saved.
                    foreach (var id in biddingsWorkData)
                    {
                        if (id.Customer.CustomerID == model.CustomerID)
                        {
                            return StatusCode(505, "El cliente ya está agregado");
                        }
                    }
                    biddingsWorkData.Add(model.Domain);
                    // Reusing the ID that was read lets Update replace the JSON of that same row
                    // with the longer list.
                    var biddingWorkData = new BiddingWorkData<Guid>()
                    {
                        BiddingWorkDataID = idWorkData,
                        BiddingWorkDataEntity = "BiddingCustomer",
                        BiddingWorkDataUserID = User.GetADIdentifier(),
                        BiddingWorkDataValue = JsonConvert.SerializeObject(biddingsWorkData)
                    };
                    auditLog.SetValues(auditLog, Entity.BiddingWorkDatas, Core.Audit.Action.Update, Fact.ClickEvent, User.GetADUserEmail());
                    await _BiddingWorkDataService.Update(auditLog, biddingWorkData);

                }

            }
            catch (Exception e)
            {
                // Failures are returned with status 500, as the other methods do.
                return StatusCode(500, e);
            }
            // Returns the model with its Domain filled in, including the customer name.
            return Json(model);
        }

        /// <summary>
        /// Metodo que agrega un nuevo cliente a una participacion, primero valida que se haya seleccionado un cliente
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> AddCustomer(BiddingCustomerViewModel model)
        {
            // This is the "no customer selected" check from the summary. The request is refused
            // with 505 before anything is built or saved.
            if (model.CustomerID.ToString() == "00000000-0000-0000-0000-000000000000")
            {
                return StatusCode(505, "No ha seleccionado ningun cliente");
            }
            else
            {
                model.Domain.Bidding = new Core.Domain.Bidding.Bidding<Guid>() { BiddingID = model.BiddingID};
                // Unlike the work-data actions, the Customer here carries only its ID, with no
                // name lookup.
                model.Domain.Customer = new Core.Domain.Customer.Customer<Guid>() { CustomerID = model.CustomerID };
            }
            try
            {
                // Audits an Insert on BiddingCustomer and then writes directly through the
                // bidding-customer service, bypassing the work-data row.
                auditLog.SetValues(auditLog, Entity.BiddingCustomer, Core.Audit.Action.Insert, Fact.ClickEvent, User.GetADUserEmail());
                var model2 = await _BiddingCustomerService.Add(auditLog, model.Domain);
                return Json(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> e)
            {
                // Service faults return only their message with 505. Any other exception returns
                // the exception itself with 500.
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }
        /// <summary>
        /// Metodo que agrega varios clientes a los datos de trabajo de la participacion
        /// </summary>
        public async Task<IActionResult> GetView(IEnumerable<BiddingCustomerViewModel> models)
        {
            // Each model is handled in turn with the same steps as AddCustomerService.
            foreach (var model in models)
            {
                var biddingsWorkData = new List<BiddingCustomer<Guid>>();
                // Work data is reread on every pass so the row saved for the previous model is
                // seen. For models A and B with no stored row, A inserts [A]; on the next pass B
                // reads [A], appends itself, and updates the row to [A, B].
                var Models = (await _BiddingWorkDataService.GetListByOtherValues(auditLog, User.GetADIdentifier(), Guid.Empty, "BiddingCustomer", null)).Data;
                var idWorkData = Guid.Empty;
                model.Domain.Bidding = new Core.Domain.Bidding.Bidding<Guid>() { BiddingID = model.BiddingID };
                var customer = await _CustomerService.Get(auditLog, model.CustomerID);
                model.Domain.Customer = new Core.Domain.Customer.Customer<Guid>() { CustomerID = model.CustomerID, CustomerName = customer.CustomerName };
                foreach (var workData in Models)
                {
                    biddingsWorkData = JsonConvert.DeserializeObject<List<BiddingCustomer<Guid>>>(workData.BiddingWorkDataValue);
                    idWorkData = workData.BiddingWorkDataID;
                }
                try
                {

                    if (biddingsWorkData.Count == 0)
                    {
                        biddingsWorkData.Add(model.Domain);
                        var biddingWorkData = new BiddingWorkData<Guid>()
                        {
                            BiddingWorkDataEntity = "BiddingCustomer",
                            BiddingWorkDataUserID = User.GetADIdentifier(),
                            BiddingWorkDataValue = JsonConvert.SerializeObject(biddingsWorkData)
                        };
                        auditLog.SetValues(auditLog, Entity.BiddingWorkDatas, Core.Audit.Action.Insert, Fact.ClickEvent, User.GetADUserEmail());
                        await _BiddingWorkDataService.Add(auditLog, biddingWorkData);
                    }
                    else
                    {
                        foreach (var id in biddingsWorkData)
                        {
                            // A duplicate ends the whole batch with 505. Models handled before it
                            // have already been saved and are not undone.
                            if (id.Customer.CustomerID == model.CustomerID)
                            {
                                return StatusCode(505, "El cliente ya está agregado");
                            }
                        }
                        biddingsWorkData.Add(model.Domain);
                        var biddingWorkData = new BiddingWorkData<Guid>()
                        {
                            BiddingWorkDataID = idWorkData,
                            BiddingWorkDataEntity = "BiddingCustomer",
                            BiddingWorkDataUserID = User.GetADIdentifier(),
                            BiddingWorkDataValue = JsonConvert.SerializeObject(biddingsWorkData)
                        };
                        auditLog.SetValues(auditLog, Entity.BiddingWorkDatas, Core.Audit.Action.Update, Fact.ClickEvent, User.GetADUserEmail());
                        await _BiddingWorkDataService.Update(auditLog, biddingWorkData);

                    }

                }
                catch (Exception e)
                {
                    // An exception also ends the batch, returning status 500 for that one failure
                    // while earlier saves remain.
                    return StatusCode(500, e);
                }
            }

            // The collection is returned only when every model was added.
            return Json(models);
        }



        /// <summary>
        /// Builds the brokers grid partial view for bidding Id, and passes Visible through as the
        /// sub-tab flag.
        /// </summary>
        public async Task<IActionResult> BiddingParticipsBrokersGrid(Guid Id, bool Visible)
        {
            try
            {
                var model = new BiddingViewModel();
                var biddng = await _serviceBidding.Get(auditLog, Id);
                // StatusBidding mirrors the lock flag of the bidding's current status, so it is
                // true only when that flag is true.
                if (biddng.BiddingStatus.BiddingStatusLock == true)
                {
                    model.StatusBidding = true;
                }
                else
                {
                    model.StatusBidding = false;
                }
                // The same Id is given to both Identifier and BiddingID.
                model.Identifier = Id;
                model.SubTabVisible = Visible;
                model.BiddingID = Id;
                // Membership information is fetched for the user's role with a fixed module and
                // view value.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Ventas, Vistas.Cambio_De_Número, null);
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> e)
            {
                // The errors follow the same pattern as AddCustomer: a fault message with 505, and
                // anything else with 500.
                return StatusCode(505, e.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }

    }
}
