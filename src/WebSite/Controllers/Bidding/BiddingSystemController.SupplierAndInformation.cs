/*
 * These actions build a bidding draft for the current user, kept as JSON work-data records before
 * the bidding is final. GetBiddingSupplierView builds the partial view with the default bidding
 * status and the user's membership data. SaveBiddingSupplier and SaveBiddingInformation each read
 * the user's records for one entity name ("BiddingSupplier" or "Bidding") and take the JSON of the
 * last record found. If no draft is found they add a new record; otherwise they update that record
 * by its stored ID. Before each write they set the shared auditLog as a creation or a
 * modification, so the log passed to Add or Update matches the write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Threading.Tasks;
using DevExpress.XtraReports.UI;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.WindowsAzure.Storage;
using Newtonsoft.Json;
using WebSite.Models.Extender;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {

        public async Task<IActionResult> GetBiddingSupplierView()
        {
            try
            {
                BiddingViewModel model = new BiddingViewModel();
                // The default status is the first one flagged BiddingStatusDefault; if none is
                // flagged, FirstOrDefault leaves BiddingStatus null.
                var statusQry = await this._BiddingStatusService.GetList(auditLog);
                model.Domain = new BiddingModel()
                {
                    Category = new Category<Guid>(),
                    BiddingStatus = statusQry.Data.Where(bs => bs.BiddingStatusDefault == true).FirstOrDefault()
                };

                // Loads the membership data for the user's AD role, scoped to the Biding module
                // and the Download_and_Upload view.
                model.MemberShip = await this._serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Biding, Vistas.Download_and_Upload);
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                // WCF faults become a 505 response with only the fault message; any other
                // exception becomes a 500 response carrying the exception object.
                return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode((int)HttpStatusCode.InternalServerError, ex);
            }

        }

        public async Task<IActionResult> SaveBiddingSupplier(BiddingSupplierViewModel model)
        {
            List<BiddingSupplier<Guid>> list = new List<BiddingSupplier<Guid>>();
            // Reads the current user's work-data records stored under "BiddingSupplier", passing
            // Guid.Empty as the second ID.
            GridResult<BiddingWorkData<Guid>> result = await this._BiddingWorkDataService.GetListByOtherValues(auditLog, User.GetADIdentifier(), Guid.Empty, "BiddingSupplier");
            Guid guid = Guid.Empty;
            model.Domain.Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>()
            {
                BiddingID = model.BiddingID
            };
            // The supplier lookup runs before the try block, so an exception here is not turned
            // into the JSON error response.
            Supplier<Guid> supplier = await this._supplierService.Get(model.SupplierID);
            model.Domain.Supplier = new Supplier<Guid>
            {
                SupplierID = model.SupplierID,
                SupplierName = supplier.SupplierName
            };
            // If several records come back, the last one decides both list and guid; with none,
            // list stays empty and guid stays Guid.Empty.
            foreach (BiddingWorkData<Guid> biddingWorkData in result.Data)
            {
                list = JsonConvert.DeserializeObject<List<BiddingSupplier<Guid>>>(biddingWorkData.BiddingWorkDataValue);
                guid = biddingWorkData.BiddingWorkDataID;
            }
            try
            {
                // An empty list means there is no stored supplier draft, so a new record is added
                // without an ID.
                if (list.Count == 0)
                {
                    list.Add(model.Domain);
                    BiddingWorkData<Guid> data = new BiddingWorkData<Guid>
                    {
                        BiddingWorkDataEntity = "BiddingSupplier",
                        BiddingWorkDataUserID = User.GetADIdentifier(),
                        BiddingWorkDataValue = JsonConvert.SerializeObject(list)
                    };

                    auditLog.SetValues(auditLog, Entity.Bidding, Action.Created, Fact.Content, User.GetADUserEmail());
                    await this._BiddingWorkDataService.Add(auditLog, data);
                }
                else
                {
                    // Suppliers are matched by SupplierID; a repeat returns a 505 response with an
                    // error message and writes nothing.
                    foreach (BiddingSupplier<Guid> actual in list)
                    {
                        if (actual.Supplier.SupplierID == model.SupplierID)
                        {
                            return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, "El proveedor ya está agregado");
                        }
                    }
                    // The whole list is serialized again, so the stored value holds every supplier
                    // in the draft, not only the new one.
                    list.Add(model.Domain);
                    BiddingWorkData<Guid> data2 = new BiddingWorkData<Guid>
                    {
                        BiddingWorkDataID = guid,
                        BiddingWorkDataEntity = "BiddingSupplier",
                        BiddingWorkDataUserID = User.GetADIdentifier(),
                        BiddingWorkDataValue = JsonConvert.SerializeObject(list)
                    };
                    auditLog.SetValues(auditLog, Entity.Bidding, Action.Modified, Fact.Content, User.GetADUserEmail());
                    await this._BiddingWorkDataService.Update(auditLog, data2);
                }
                // Returns the posted model, now holding the Bidding ID and the supplier name
                // looked up above.
                return Json(model);
            }
            catch (Exception ex)
            {
                // Exceptions inside the try are returned as JSON with the default success status,
                // not as an error code.
                return Json(ex);
            }
        }

        public async Task<IActionResult> SaveBiddingInformation(BiddingViewModel model)
        {
            // These objects carry only the posted IDs, which is all that goes into the serialized
            // draft.
            model.Domain.BiddingStatus = new BiddingStatus<Guid>
            {
                BiddingStatusID = model.BiddingStatusID
            };
            model.Domain.Currency = new Currency<Guid>
            {
                CurrencyID = model.CurrencyID
            };
            model.Domain.PaymentMethod = new PaymentMethod<Guid>
            {
                PaymentMethodID = model.PaymentMethodID
            };
            model.Domain.PurchaseMethod = new PurchaseMethod<Guid>
            {
                PurchaseMethodID = model.PurchaseMethodID
            };
            // A null code is replaced with an empty string before the model is serialized.
            if (model.Domain.BiddingCode == null)
            {
                model.Domain.BiddingCode = "";
            }
            Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid> currentModel = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>();
            BiddingModel domain = model.Domain;
            DateTime? value = model.Domain.BiddingStartDate;
            // Both dates are shifted back five hours, so a start of 14:00 is stored as 09:00. Both
            // dates are required: a null date makes .Value throw before the try block.
            domain.BiddingStartDate = new DateTime?(value.Value.AddHours(-5.0));
            BiddingModel domain2 = model.Domain;
            value = model.Domain.BiddingEndDate;
            domain2.BiddingEndDate = new DateTime?(value.Value.AddHours(-5.0));
            Guid oldID = Guid.Empty;
            // Loads the user's "Bidding" draft; as with suppliers, the last record returned
            // decides currentModel and oldID.
            GridResult<BiddingWorkData<Guid>> result = await this._BiddingWorkDataService.GetListByOtherValues(auditLog, User.GetADIdentifier(), Guid.Empty, "Bidding");
            foreach (BiddingWorkData<Guid> biddingWorkData in result.Data)
            {
                currentModel = JsonConvert.DeserializeObject<Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>>(biddingWorkData.BiddingWorkDataValue);
                oldID = biddingWorkData.BiddingWorkDataID;
            }
            try
            {
                // currentModel keeps the empty BiddingID of a new object when no draft was read,
                // so an empty ID means a first save.
                if (currentModel.BiddingID == Guid.Empty)
                {
                    // A first save takes the bidding ID from the session key "BiddingID"; if that
                    // key is missing, ToString on null throws and the catch returns it as JSON.
                    model.Domain.BiddingID = Guid.Parse(HttpContext.Session.GetString("BiddingID").ToString());
                    BiddingWorkData<Guid> data = new BiddingWorkData<Guid>
                    {
                        BiddingWorkDataEntity = "Bidding",
                        BiddingWorkDataUserID = User.GetADIdentifier(),
                        BiddingWorkDataValue = JsonConvert.SerializeObject(model.Domain)
                    };

                    auditLog.SetValues(auditLog, Entity.Bidding, Action.Created, Fact.Content, User.GetADUserEmail());
                    await this._BiddingWorkDataService.Add(auditLog, data);
                }
                else
                {
                    // Later saves keep the ID of the stored draft, so the bidding keeps the ID
                    // given on the first save.
                    model.Domain.BiddingID = currentModel.BiddingID;
                    BiddingWorkData<Guid> data2 = new BiddingWorkData<Guid>
                    {
                        BiddingWorkDataID = oldID,
                        BiddingWorkDataEntity = "Bidding",
                        BiddingWorkDataUserID = User.GetADIdentifier(),
                        BiddingWorkDataValue = JsonConvert.SerializeObject(model.Domain)
                    };
                    auditLog.SetValues(auditLog, Entity.Bidding, Action.Modified, Fact.Content, User.GetADUserEmail());
                    await this._BiddingWorkDataService.Update(auditLog, data2);
                }
                return Json(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                // WCF faults become a 505 response with the fault message; other exceptions are
                // returned as JSON with the default status.
                return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, ex.Message);
            }
            catch (Exception ex2)
            {
                return Json(ex2);
            }
        }
    }
}
