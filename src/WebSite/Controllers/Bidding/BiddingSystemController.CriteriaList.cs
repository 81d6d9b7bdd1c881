/*
 * Merges a per-user draft of bidding podium criteria with the criteria of a chosen template, and
 * saves the draft back as JSON. The action reads the user's stored work-data records for the
 * entity "BiddingPodiumCriteria", deserializes the stored criteria list and loads the template's
 * criteria. With no stored record, it builds a list from the template and adds a new record.
 * Otherwise it appends only the template criteria not yet in the list and updates the existing
 * record. The audit log is set to Create or Modify just before the matching service call, and the
 * model is returned as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.Core;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services;
using Galsavel.Milefen.UI.WebAdmin.Controllers;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Models.Extender;
using Newtonsoft.Json;
using Kendo.Mvc.UI;
using Kendo.Mvc.Extensions;
using ExcelDataReader;
using OfficeOpenXml;
using System.IO;
using System.Net.Http;
using System.Web;
using System.Security.Principal;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Security.Cryptography;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {

        /// <summary>
        /// BiddingList
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> BiddingListCriteriaCreate(BiddingPodiumCriteriaViewModel model)
        {
            // vbpc holds the criteria list read from the stored draft and later the merged list to
            // save; vbpcnew collects only the criteria built from the template during this call.
            List<BiddingPodiumCriteria<Guid>> vbpc = new List<BiddingPodiumCriteria<Guid>>();
            List<BiddingPodiumCriteria<Guid>> vbpcnew = new List<BiddingPodiumCriteria<Guid>>();

            // The draft records are requested with Guid.Empty as biddingWorkDataID, the entity
            // name and the current user's identifier, and the result decides which branch runs
            // below.
            GridResult<BiddingWorkData<Guid>> resultBWD = await _BiddingWorkDataService.GetListByOtherValues(
                auditLog: this.auditLog,
                userId: User.GetADIdentifier(),
                biddingWorkDataID: Guid.Empty,
                entity: "BiddingPodiumCriteria"
                );

            // Stays Guid.Empty when no record is loaded; in the update branch it identifies the
            // record to overwrite.
            Guid vBiddingWorkDataID = Guid.Empty;

            // Writes into the posted model.Domain, so that object must be non-null; it is what
            // gets returned if no criterion is built below.
            model.Domain.Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid> { BiddingID = model.BiddingID };


            var resultTPC = await _serviceTemplatePodiumCriteriaTemplate.GetListParent(model.PodiumCriteriaTemplateID);

            // If several records come back, each pass overwrites both values, so the last record's
            // list and ID are the ones used.
            foreach (var item in resultBWD.Data)
            {
                vbpc = JsonConvert.DeserializeObject<List<BiddingPodiumCriteria<Guid>>>(item.BiddingWorkDataValue);
                vBiddingWorkDataID = item.BiddingWorkDataID;
            }

            try
            {
                // An empty record list sends control to the add branch; any loaded record sends it
                // to the update branch.
                if (resultBWD.Data.FirstOrDefault() == null)
                {
                    if (vbpc.Count == 0)
                    {
                        foreach (var item in resultTPC.Data)
                        {
                            // A fresh BiddingPodiumCriteriaModel per template item is needed
                            // because vbpcnew stores references; reusing one instance would leave
                            // every list entry showing the last item's values.
                            model.Domain = new BiddingPodiumCriteriaModel();
                            model.Domain.Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid> { BiddingID = model.BiddingID };
                            model.Domain.PodiumCriteria = new Galsavel.Milefen.Core.Domain.IFF.PodiumCriteria<Guid>
                            {
                                PodiumCriteriaID = item.PodiumCriteria.PodiumCriteriaID,
                                PodiumCriteriaName = item.PodiumCriteria.PodiumCriteriaName
                            };
                            // Weight and the first and second unequal flags are copied unchanged
                            // from the template criterion.
                            model.Domain.BiddingPodiumCriteriaWeight = item.TemplatePodiumCriteriaTemplateWeight;
                            model.Domain.BiddingPodiumCriteriaFirstUnequal = item.TemplatePodiumCriteriaTemplateFirstUnequal;
                            model.Domain.BiddingPodiumCriteriaSecondUnequal = item.TemplatePodiumCriteriaTemplateSecondUnequal;
                            vbpcnew.Add(model.Domain);
                        }
                        vbpc.AddRange(vbpcnew);

                        // No BiddingWorkDataID is set here, so Add creates a new draft record that
                        // holds the whole list serialized as JSON.
                        var data = new BiddingWorkData<Guid> { BiddingWorkDataEntity = "BiddingPodiumCriteria", BiddingWorkDataUserID = User.GetADIdentifier(), BiddingWorkDataValue = JsonConvert.SerializeObject(vbpc) };
                        // The audit log object is passed into the service call, so it must be set
                        // to Create before Add runs.
                        this.auditLog.SetValues(this.auditLog, Entity.IFF_BiddingPodiumCriteria, Galsavel.Milefen.Core.Audit.Action.Create, Fact.DataAccess, User.GetADUserEmail());
                        var resultBWDADD = await _BiddingWorkDataService.Add(
                             auditLog: this.auditLog,
                             Data: data);
                    }
                }
                else
                {
                    if (vbpc.Count != 0)
                    {
                        Guid vFirstUnequal = Guid.Empty;
                        Guid vSecondUnequal = Guid.Empty;
                        // Only the first criterion flagged as first unequal is taken, and the same
                        // holds below for second unequal; when none is flagged, the ID stays
                        // Guid.Empty.
                        if (vbpc.Where(pc => pc.BiddingPodiumCriteriaFirstUnequal == true).Count() > 0)
                            vFirstUnequal = vbpc.Where(pc => pc.BiddingPodiumCriteriaFirstUnequal == true).FirstOrDefault().PodiumCriteria.PodiumCriteriaID;
                        if (vbpc.Where(pc => pc.BiddingPodiumCriteriaSecondUnequal == true).Count() > 0)
                            vSecondUnequal = vbpc.Where(pc => pc.BiddingPodiumCriteriaSecondUnequal == true).FirstOrDefault().PodiumCriteria.PodiumCriteriaID;

                        // A template criterion is added only when no stored item has its ID.
                            foreach (var itemTPC in resultTPC.Data)
                            {
                                if (!vbpc.Any(item => item.PodiumCriteria.PodiumCriteriaID == itemTPC.PodiumCriteria.PodiumCriteriaID))
                                {
                                    // Template criteria whose ID matches a stored first or second
                                    // unequal criterion are also skipped. Example: with stored A
                                    // (first unequal) and B, and template A, B and C, only C is
                                    // built and appended.
                                    if ((!vFirstUnequal.Equals(itemTPC.PodiumCriteria.PodiumCriteriaID)) &&
                                        (!vSecondUnequal.Equals(itemTPC.PodiumCriteria.PodiumCriteriaID)))
                                    {
                                        model.Domain = new BiddingPodiumCriteriaModel();
                                        model.Domain.Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid> { BiddingID = model.BiddingID };
                                        model.Domain.PodiumCriteria = new Galsavel.Milefen.Core.Domain.IFF.PodiumCriteria<Guid>
                                        {
                                            PodiumCriteriaID = itemTPC.PodiumCriteria.PodiumCriteriaID,
                                            PodiumCriteriaName = itemTPC.PodiumCriteria.PodiumCriteriaName,
                                        };
                                        model.Domain.BiddingPodiumCriteriaWeight = itemTPC.TemplatePodiumCriteriaTemplateWeight;
                                        model.Domain.BiddingPodiumCriteriaFirstUnequal = itemTPC.TemplatePodiumCriteriaTemplateFirstUnequal;
                                        model.Domain.BiddingPodiumCriteriaSecondUnequal = itemTPC.TemplatePodiumCriteriaTemplateSecondUnequal;
                                        vbpcnew.Add(model.Domain);
                                    }
                                }
                            }
                    }
                    else
                    {
                        // A record exists but its stored list is empty, so every template
                        // criterion is taken, as in the add branch.
                        foreach (var item in resultTPC.Data)
                        {
                            model.Domain = new BiddingPodiumCriteriaModel();
                            model.Domain.Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid> { BiddingID = model.BiddingID };
                            model.Domain.PodiumCriteria = new Galsavel.Milefen.Core.Domain.IFF.PodiumCriteria<Guid>
                            {
                                PodiumCriteriaID = item.PodiumCriteria.PodiumCriteriaID,
                                PodiumCriteriaName = item.PodiumCriteria.PodiumCriteriaName
                            };
                            model.Domain.BiddingPodiumCriteriaWeight = item.TemplatePodiumCriteriaTemplateWeight;
                            model.Domain.BiddingPodiumCriteriaFirstUnequal = item.TemplatePodiumCriteriaTemplateFirstUnequal;
                            model.Domain.BiddingPodiumCriteriaSecondUnequal = item.TemplatePodiumCriteriaTemplateSecondUnequal;
                            vbpcnew.Add(model.Domain);
                        }
                    }
                    // Stored criteria keep their order and stored values, and the newly built ones
                    // are appended after them.
                    vbpc.AddRange(vbpcnew);

                    // Setting BiddingWorkDataID to the loaded record's ID makes Update overwrite
                    // that record with the merged list instead of creating another one.
                    var data = new BiddingWorkData<Guid> { BiddingWorkDataID = vBiddingWorkDataID, BiddingWorkDataEntity = "BiddingPodiumCriteria", BiddingWorkDataUserID = User.GetADIdentifier(), BiddingWorkDataValue = JsonConvert.SerializeObject(vbpc) };
                    // The audit action is Modify here, set before Update because the same audit
                    // log object is handed to the service.
                    this.auditLog.SetValues(this.auditLog, Entity.IFF_BiddingPodiumCriteria, Galsavel.Milefen.Core.Audit.Action.Modify, Fact.DataAccess, User.GetADUserEmail());
                    await _BiddingWorkDataService.Update(
                         auditLog: this.auditLog,
                         updateValues: data);
                }

                // model.Domain is the last criterion built in this call, or the posted Domain with
                // only Bidding set when none was built.
                return this.Json(model);
            }
            catch (Exception ex)
            {
                // The draft may already be saved if the failure came after the service call.
                return StatusCode(500, ex);
            }
        }


    }
}
