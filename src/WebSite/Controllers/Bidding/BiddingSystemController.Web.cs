/*
 * Handles requests that edit the current user's bidding drafts and delete stored bidding records.
 * Each draft action loads the user's work-data record for one entity name, deserializes its JSON
 * list, removes one entry and saves the list back. The delete actions build a model that holds
 * only the given ID and pass it to the matching service. Every action sets the shared auditLog's
 * values just before the service call that receives it, then returns JSON "OK".
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.Core.Infrastructure;
using Newtonsoft.Json;
using Galsavel.Milefen.Core.Domain.Bidding;
using Microsoft.AspNetCore.Http;
using System.Net.Http;
using OfficeOpenXml;
using static Galsavel.Milefen.UI.WebAdmin.Infraestructure.IdentityExtensions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Caching.Memory;
using ExcelDataReader;
using Microsoft.PowerBI.Api.V2;
using Microsoft.PowerBI.Api.V2.Models;
using Microsoft.Rest;
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System.Collections.Generic;
using DevExpress.XtraReports.Web;
using Core = Galsavel.Milefen.Core;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        /// <summary>
        /// Removes one category from the current user's category draft. The whole draft is one
        /// work-data record whose value holds the list as JSON.
        /// </summary>
        public async Task<IActionResult> AddBiddingCategory(Guid ID)
        {
            BiddingWorkData<Guid> models;
            List<BiddingCategory<Guid>> list = new List<BiddingCategory<Guid>>();
            Guid id = Guid.Empty;
            models = new BiddingWorkData<Guid>();
            // The draft is looked up by the user's directory identifier and the entity name
            // "BiddingCategory". The same name is written back below, so both must match for later
            // reads to find it.
            var bb = await _BiddingWorkDataService.GetListByOtherValues(auditLog, @User.GetADIdentifier(), Guid.Empty, "BiddingCategory");
            // If several records come back, each overwrites list and id, so the last one wins.
            // With none, list stays empty and id stays Guid.Empty.
            foreach (var data in bb.Data)
            {
                list = JsonConvert.DeserializeObject<List<BiddingCategory<Guid>>>(data.BiddingWorkDataValue);
                id = data.BiddingWorkDataID;
            }
            // Draft entries carry no link ID yet, so the entry is found by its category's ID. Only
            // the first match is removed. An ID that is not in the list leaves it unchanged, but
            // the draft is still written back below.
            var exterminado = list.FindIndex(x => x.Category.CategoryID == ID);
            if (exterminado != -1)
            {
                list.RemoveAt(exterminado);
            }
            // The rebuilt record reuses the ID that was read, so the Update or Delete below
            // targets the same stored draft.
            models = new BiddingWorkData<Guid>()
            {
                BiddingWorkDataID = id,
                BiddingWorkDataEntity = "BiddingCategory",
                BiddingWorkDataUserID = @User.GetADIdentifier(),
                BiddingWorkDataValue = JsonConvert.SerializeObject(list)
            };

            // An empty list deletes the draft record instead of storing an empty array. For
            // example, a one-item draft whose item matches ends up deleted, while a three-item
            // draft is updated with two.
            if (list.Count.Equals(0))
            {
                // The audit values are set right before the call they describe, since the same
                // auditLog object is passed into that call.
                auditLog.SetValues(auditLog, Core.Audit.Entity.Station, Core.Audit.Action.Delete, Core.Audit.Fact.Complete, @User.GetADUserEmail());
                await _BiddingWorkDataService.Delete(auditLog, models);
            }
            else
            {
                auditLog.SetValues(auditLog, Core.Audit.Entity.Station, Core.Audit.Action.Update, Core.Audit.Fact.Complete, @User.GetADUserEmail());
                await _BiddingWorkDataService.Update(auditLog, models);
            }
            return Json("OK");
        }

        /// <summary>
        /// Deletes a stored category link by its own BiddingCategoryID, not by the category's ID
        /// that the draft action matches on.
        /// </summary>
        public async Task<IActionResult> DeleteBiddingCategory(Guid ID)
        {
            BiddingCategory<Guid> models = new BiddingCategory<Guid>()
            {
                BiddingCategoryID = ID
            };
            auditLog.SetValues(auditLog, Core.Audit.Entity.BiddingCategory, Core.Audit.Action.Delete, Core.Audit.Fact.Complete, @User.GetADUserEmail());
            await _BiddingCategoryService.Delete(auditLog, models);
            return Json("OK");
        }

        /// <summary>
        /// Removes one ranking criterion (by its criterion's ID) from the current user's saved
        /// criteria draft, using the same read, remove and write-back steps as the category draft.
        /// </summary>
        public async Task<IActionResult> AddBiddingPodiumCriteria(Guid ID)
        {
            BiddingWorkData<Guid> models;
            List<BiddingPodiumCriteria<Guid>> list = new List<BiddingPodiumCriteria<Guid>>();
            Guid id = Guid.Empty;
            models = new BiddingWorkData<Guid>();
            // Same lookup as the category draft, keyed by the entity name "BiddingPodiumCriteria".
            var bb = await _BiddingWorkDataService.GetListByOtherValues(auditLog, @User.GetADIdentifier(), Guid.Empty, "BiddingPodiumCriteria");
            foreach (var data in bb.Data)
            {
                list = JsonConvert.DeserializeObject<List<BiddingPodiumCriteria<Guid>>>(data.BiddingWorkDataValue);
                id = data.BiddingWorkDataID;
            }
            // Entries are matched on the nested criterion's ID, and only the first match is
            // removed.
            var exterminado = list.FindIndex(x => x.PodiumCriteria.PodiumCriteriaID == ID);
            if (exterminado != -1)
            {
                list.RemoveAt(exterminado);
            }
            models = new BiddingWorkData<Guid>()
            {
                BiddingWorkDataID = id,
                BiddingWorkDataEntity = "BiddingPodiumCriteria",
                BiddingWorkDataUserID = @User.GetADIdentifier(),
                BiddingWorkDataValue = JsonConvert.SerializeObject(list)
            };

            // As with categories, a draft left empty has its record deleted rather than updated.
            if (list.Count.Equals(0))
            {
                auditLog.SetValues(auditLog, Core.Audit.Entity.Station, Core.Audit.Action.Delete, Core.Audit.Fact.Complete, @User.GetADUserEmail());
                await _BiddingWorkDataService.Delete(auditLog, models);
            }
            else
            {
                auditLog.SetValues(auditLog, Core.Audit.Entity.Station, Core.Audit.Action.Delete, Core.Audit.Fact.Complete, @User.GetADUserEmail());
                await _BiddingWorkDataService.Update(auditLog, models);
            }
            return Json("OK");
        }

        /// <summary>
        /// Deletes a stored criterion link by its BiddingPodiumCriteriaID. The model is built
        /// inline with only that ID set.
        /// </summary>
        public async Task<IActionResult> DeleteBiddingPodiumCriteria(Guid ID)
        {
            auditLog.SetValues(auditLog, Core.Audit.Entity.BiddingPodiumCriteria, Core.Audit.Action.Delete, Core.Audit.Fact.Complete, @User.GetADUserEmail());
            await _BiddingPodiumCriteriaService.Delete(auditLog, new BiddingPodiumCriteria<Guid>() { BiddingPodiumCriteriaID = ID });
            return Json("OK");
        }

        /// <summary>
        /// Builds a BiddingProduct holding only the given ID and deletes it through _service. The
        /// deletion is logged under the BiddingUsed audit entity.
        /// </summary>
        public async Task<IActionResult> DeleteBiddingUsed(Guid ID)
        {
            BiddingProduct<Guid> models = new BiddingProduct<Guid>()
            {
                BiddingProductID = ID
            };
            auditLog.SetValues(auditLog, Core.Audit.Entity.BiddingUsed, Core.Audit.Action.Delete, Core.Audit.Fact.Complete, @User.GetADUserEmail());
            await _service.Delete(auditLog, models);
            return Json("OK");
        }

        /// <summary>
        /// Removes one customer (by the customer's ID) from the current user's saved customer draft.
        /// </summary>
        public async Task<IActionResult> AddBiddingCustomer(Guid ID)
        {
            BiddingWorkData<Guid> models;
            List<BiddingCustomer<Guid>> list = new List<BiddingCustomer<Guid>>();
            Guid id = Guid.Empty;
            models = new BiddingWorkData<Guid>();
            // Keyed by the entity name "BiddingCustomer". The draft is read and rebuilt the same
            // way as the other drafts.
            var bb = await _BiddingWorkDataService.GetListByOtherValues(auditLog, @User.GetADIdentifier(), Guid.Empty, "BiddingCustomer");
            foreach (var data in bb.Data)
            {
                list = JsonConvert.DeserializeObject<List<BiddingCustomer<Guid>>>(data.BiddingWorkDataValue);
                id = data.BiddingWorkDataID;
            }
            // Matches on the nested customer's ID. Only the first matching entry is removed.
            var exterminado = list.FindIndex(x => x.Customer.CustomerID == ID);
            if (exterminado != -1)
            {
                list.RemoveAt(exterminado);
            }
            models = new BiddingWorkData<Guid>()
            {
                BiddingWorkDataID = id,
                BiddingWorkDataEntity = "BiddingCustomer",
                BiddingWorkDataUserID = @User.GetADIdentifier(),
                BiddingWorkDataValue = JsonConvert.SerializeObject(list)
            };

            // Unlike the category and criteria drafts, this draft is always updated. A removal
            // that empties it stores an empty JSON array instead of deleting the record.
            auditLog.SetValues(auditLog, Core.Audit.Entity.Station, Core.Audit.Action.Update, Core.Audit.Fact.Complete, @User.GetADUserEmail());
            await _BiddingWorkDataService.Update(auditLog, models);

            return Json("OK");
        }

        /// <summary>
        /// Deletes a stored customer link by its BiddingCustomerID, which is a different ID from
        /// the customer ID used in the draft.
        /// </summary>
        public async Task<IActionResult> DeleteBiddingCustomer(Guid ID)
        {
            BiddingCustomer<Guid> models = new BiddingCustomer<Guid>()
            {
                BiddingCustomerID = ID
            };
            auditLog.SetValues(auditLog, Core.Audit.Entity.BiddingCustomer, Core.Audit.Action.Delete, Core.Audit.Fact.Complete, @User.GetADUserEmail());
            await _BiddingCustomerService.Delete(auditLog, models);
            return Json("OK");
        }
    }
}
