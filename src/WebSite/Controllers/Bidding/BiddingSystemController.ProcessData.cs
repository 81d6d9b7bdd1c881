/*
 * Handles bidding edits for the signed-in user: removing supplier records, removing a supplier
 * from a per-user draft or queuing its ID for deletion, changing product quantities, loading
 * product lists through the service, and uploading an award file to blob storage. Each action
 * first sets the shared auditLog's entity, action, fact and user email, then passes that log to
 * the service call, so SetValues must run before the call. Draft work data is looked up by user ID
 * and an entity name ("BiddingSupplier" or "BiddingDelete"). When several rows come back, the
 * loops keep only the last row's ID and value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.WebAdmin.Controllers;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Action = Galsavel.Milefen.Core.Audit.Action;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        /// <summary>
        /// Builds an item that carries only the given ID, passes it to the supplier service's
        /// Delete, and answers "OK".
        /// </summary>
        public async Task<IActionResult> NewBiddingSupplier(Guid ID)
        {
            var item = new BiddingSupplier<Guid>
            {
                BiddingSupplierID = ID,
            };

            auditLog.SetValues(auditLog, Entity.BiddingsupplierITem, Action.Delete, Fact.Nothing, IdentityExtensions.GetADUserEmail(User));
            await _BiddingsupplierService.Delete(auditLog, item);

            return Json("OK");
        }

        public async Task<IActionResult> DeleteBidding(Guid ID)
        {
            Guid Id = Guid.Empty;
            List<BiddingSupplier<Guid>> dataJson = new List<BiddingSupplier<Guid>>();
            // Fetches this user's "BiddingSupplier" work data rows, whose values are JSON lists of
            // suppliers.
            GridResult<BiddingWorkData<Guid>> resultWorkData = await _BiddingWorkDataService.GetListByOtherValues(auditLog, IdentityExtensions.GetADIdentifier(User), Guid.Empty, "BiddingSupplier", null);

            // With no rows, dataJson stays empty and Id stays Guid.Empty, so the lookup below
            // finds nothing and the else branch runs.
            foreach (var item in resultWorkData.Data)
            {
                dataJson = JsonConvert.DeserializeObject<List<BiddingSupplier<Guid>>>(item.BiddingWorkDataValue);//item with list 
                Id = item.BiddingWorkDataID;
            }

            // A supplier (by its ID) that is not in the draft list is not a drafted one, so it is
            // queued as a bidding to delete instead.
            int found = dataJson.FindIndex(i => i.Supplier.SupplierID == ID);
            if (found != -1) {
                // Only the first supplier with a matching ID is removed.
                dataJson.RemoveAt(found);

                // Reuses the draft row's ID so that the service writes the same row back with the
                // shortened list.
                BiddingWorkData<Guid> newWorkData = new BiddingWorkData<Guid>
                {
                    BiddingWorkDataID = Id,
                    BiddingWorkDataEntity = "BiddingSupplier",
                    BiddingWorkDataUserID = IdentityExtensions.GetADIdentifier(User),
                    BiddingWorkDataValue = JsonConvert.SerializeObject(dataJson)
                };

                // When removing the last supplier leaves the list empty, the whole draft row is
                // deleted instead of being saved as "[]".
                if(dataJson.Count.Equals(0) ) {
                    auditLog.SetValues(auditLog, Entity.BiddingEdit, Action.Delete, Fact.Nothing, IdentityExtensions.GetADUserEmail(User));
                    await _BiddingWorkDataService.Delete(auditLog, newWorkData);
                }
                else
                {
                    auditLog.SetValues(auditLog, Entity.BiddingEdit, Action.Edit, Fact.Nothing, IdentityExtensions.GetADUserEmail(User));
                    await _BiddingWorkDataService.Update(auditLog, newWorkData);
                }
                return Json("OK");
            }
            else
            {
                Guid value_id = Guid.Empty;
                string value_value = "";
                // Reads any existing "BiddingDelete" row for this user, whose value is a JSON list
                // of ID strings.
                GridResult<BiddingWorkData<Guid>> resultWorkDataDel = await _BiddingWorkDataService.GetListByOtherValues(auditLog, IdentityExtensions.GetADIdentifier(User), Guid.Empty, "BiddingDelete", null);
                foreach (var item in resultWorkDataDel.Data)
                {
                    value_id = item.BiddingWorkDataID;
                    value_value = item.BiddingWorkDataValue;
                }

                List<string> deleteJson;
                // Guid.Empty means no row was found, so a new list holding only this ID is
                // started. For example, deleting A with no row gives ["A"], and a later delete of
                // B updates it to ["A","B"].
                if (value_id == Guid.Empty)
                {
                    deleteJson = new List<string> { ID.ToString() };
                }
                else
                {
                    deleteJson = JsonConvert.DeserializeObject<List<string>>(value_value);
                    // Duplicates are not checked, so queuing the same ID twice stores it twice.
                    deleteJson.Add(ID.ToString());
                }

                BiddingWorkData<Guid> newWorkData = new BiddingWorkData<Guid>
                {
                    BiddingWorkDataID = value_id,
                    BiddingWorkDataEntity = "BiddingDelete",
                    BiddingWorkDataUserID = IdentityExtensions.GetADIdentifier(User),
                    BiddingWorkDataValue = JsonConvert.SerializeObject(deleteJson)
                };

                // With no row, BiddingWorkDataID is Guid.Empty and a new row is added; otherwise
                // the existing row is overwritten with the extended list.
                if (value_id == Guid.Empty)
                {
                    auditLog.SetValues(auditLog, Entity.BiddingEdit, Action.Add, Fact.Nothing, IdentityExtensions.GetADUserEmail(User));
                    await _BiddingWorkDataService.Add(auditLog, newWorkData);
                }
                else
                {
                    auditLog.SetValues(auditLog, Entity.BiddingEdit, Action.Add, Fact.Nothing, IdentityExtensions.GetADUserEmail(User));
                    await _BiddingWorkDataService.Update(auditLog, newWorkData);
                }
            }

            return Json("ok");
        }

        public async Task<IActionResult> AddQuantity(string Justification, Guid IDProduct, int Quantity)
        {
            Guid UserID = IdentityExtensions.GetADIdentifier(User);
            // The service receives the justification, product ID, quantity and user ID as a
            // dictionary keyed by these names.
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            conditions["Justification"] = Justification;
            conditions["BiddingProductID"] = IDProduct;
            conditions["Quantity"] = Quantity;
            conditions["UserID"] = UserID;
            try
            {
                auditLog.SetValues(auditLog, Entity.BiddingsupplierProduct, Action.Edit, Fact.Executed, IdentityExtensions.GetADUserEmail(User));
                await _service.EditQuantityProducts(auditLog, conditions);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                // A WCF fault returns its message with a status code, while any other exception
                // gives status 500.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }

            return Json("Ok");
        }

        public async Task<GridResult<BiddingProduct<Guid>>> ProcessData(List<BiddingProduct<Guid>> dataFromFile, bool IsCreate) {
            auditLog.SetValues(auditLog, Entity.BiddingsupplierProduct, Action.Add, Fact.Bidding, IdentityExtensions.GetADUserEmail(User));

            // Converts the parsed products to XML through GetXMLBiddingProduct and loads them with
            // CargueArchivo, passing the user's ID in the fourth position.
            GridResult<BiddingProduct<Guid>> result = await _service.CargueArchivo(auditLog, GetXMLBiddingProduct(dataFromFile), IdentityExtensions.GetADIdentifier(User), IsCreate, IdentityExtensions.GetADUserEmail(User), null);

            return result;
        }

        public async Task<GridResult<BiddingProduct<Guid>>> ProcessDataAward(List<BiddingProduct<Guid>> dataFromFile, bool IsCreate)
        {
            auditLog.SetValues(auditLog, Entity.BiddingsupplierProduct, Action.Edit, Fact.Bidding, IdentityExtensions.GetADUserEmail(User));

            // Here the fourth argument comes from the session key "BiddingID", and Guid.Parse
            // throws if that key is missing or is not a GUID.
            GridResult<BiddingProduct<Guid>> result = await _service.CargueArchivo(auditLog, GetXMLBiddingProduct(dataFromFile), Guid.Parse(HttpContext.Session.GetString("BiddingID")), IsCreate, IdentityExtensions.GetADUserEmail(User), null);

            return result;
        }

        public async Task UploadFile(IFormFile files, Guid BiddingID)
        {
            auditLog.SetValues(auditLog, Entity.File, Action.Edit, Fact.Bidding, IdentityExtensions.GetADUserEmail(User));
            // Stores the uploaded file in blob storage and gets back a token that identifies it.
            Guid FileToken = await generalFunctions.UploadFiletoBlob(files, string.Empty);
            BlobStorageFileHandler blobStorage = new BlobStorageFileHandler
            {
                auditLog = this.auditLog,
                Email = IdentityExtensions.GetADUserEmail(User),
                UserID = IdentityExtensions.GetADIdentifier(User),
                FileToken = FileToken
            };
            // The award update receives the file token, user identity and audit log through the
            // handler, not the file itself.
            await _BiddingOfferSupplier.UpdateMassiveAwardProduct(auditLog, blobStorage, BiddingID);
        }
    }
}
