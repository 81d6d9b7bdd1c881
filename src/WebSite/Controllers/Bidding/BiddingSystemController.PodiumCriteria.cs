/*
 * Two actions of the bidding controller handle podium criteria for a bidding, which are weighted
 * factors with optional first and second tiebreak flags. setPodiumCriteria checks the posted
 * criterion against the criteria already stored for the bidding, including their combined weight,
 * and saves it through the podium criteria service. AddPodiumCriteriaOption keeps a per-user draft
 * list, serialized as JSON in a work-data record tagged "BiddingPodiumCriteria", creating that
 * record for the first criterion and updating it after that. In both actions a rejected criterion
 * gets status 505 with a Spanish message, and a success echoes the posted model as JSON.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WebSite.Models.Extender;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Bidding;
using Microsoft.AspNetCore.Http;
using System.Net;
using Newtonsoft.Json;
using static Galsavel.Milefen.UI.WebAdmin.Infraestructure.IdentityExtensions;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        /// <summary>
        /// Saves one criterion directly for the bidding, and the audit log is set to the Create
        /// action before the service call so the Add is recorded with the signed-in user's email.
        /// </summary>
        public async Task<IActionResult> setPodiumCriteria(BiddingPodiumCriteriaViewModel model)
        {
            // The view model carries bare IDs, so the bidding and criterion references are built
            // as objects holding only their IDs.
            model.Domain.Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>() { BiddingID = model.BiddingID };

            // A criterion flagged as both first and second tiebreaker is rejected before any
            // service call.
            if (model.Domain.BiddingPodiumCriteriaFirstUnequal.Equals(true))
            {
                if (model.Domain.BiddingPodiumCriteriaSecondUnequal.Equals(true))
                {
                    return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, "Un criterio no puede ser 1 y 2 opción de desempate");
                }
            }

            model.Domain.PodiumCriteria = new PodiumCriteria<Guid>() { PodiumCriteriaID = model.PodiumCriteriaID };

            GridResult<BiddingPodiumCriteria<Guid>> oldlist = await _BiddingPodiumCriteriaService.GetListByIdOptionTwo(auditLog, model.BiddingID);
            // The total is the new weight plus every weight already stored for the bidding. With
            // stored weights of 40 and 50, a new 20 gives 110 and is refused, while a new 10 gives
            // exactly 100 and passes.
            decimal weight = model.Domain.BiddingPodiumCriteriaWeight;
            foreach (var item in oldlist.Data)
            {
                weight = weight + item.BiddingPodiumCriteriaWeight;
            }
            if (weight > 100)
            {
                return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, "Los pesos superan el 100%, porfavor elimine algunos criterios");
            }

            try
            {
                auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.BiddingPodiumCriteria, Galsavel.Milefen.Core.Audit.Action.Create, Galsavel.Milefen.Core.Audit.Fact.None, User.GetADUserEmail());
                await _BiddingPodiumCriteriaService.Add(auditLog, model.Domain);
                return Json(model);
                
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                // Service faults return their message with the same 505 status used for
                // validation, and any other exception goes out as 500 with the exception object.
                return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode((int)HttpStatusCode.InternalServerError, ex);
            }
        }

        /// <summary>
        /// Adds a criterion to the user's draft list rather than to the bidding. The draft is
        /// looked up by the user's identifier and the entity tag, with Guid.Empty as the second
        /// lookup value.
        /// </summary>
        public async Task<IActionResult> AddPodiumCriteriaOption(BiddingPodiumCriteriaViewModel model)
        {
            List<BiddingPodiumCriteria<Guid>> newlist = new List<BiddingPodiumCriteria<Guid>>();
            
            if (model.Domain.BiddingPodiumCriteriaFirstUnequal.Equals(true))
            {
                if (model.Domain.BiddingPodiumCriteriaSecondUnequal.Equals(true))
                {
                    return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, "Un criterio no puede ser 1 y 2 opción de desempate");
                }
            }

            GridResult<BiddingWorkData<Guid>> result = await _BiddingWorkDataService.GetListByOtherValues(auditLog, User.GetADIdentifier(),Guid.Empty, "BiddingPodiumCriteria");

            Guid biddingWorkDataID = Guid.Empty;
            
            model.Domain.Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>() { BiddingID = model.BiddingID };

            PodiumCriteria<Guid> PodiumCriteria = await _PodiumCriteriaService.Get(model.PodiumCriteriaID);

            // The loaded criterion's name is copied into the draft entry along with its ID.
            model.Domain.PodiumCriteria = new PodiumCriteria<Guid>() { PodiumCriteriaID = model.PodiumCriteriaID, PodiumCriteriaName = PodiumCriteria.PodiumCriteriaName };

            //Se recupera la lista y el ID del ultimo registro de trabajo
            foreach (var item in result.Data)
            {
                // When several work-data rows come back, each one overwrites the previous, so only
                // the last row's list and ID are kept.
                newlist = JsonConvert.DeserializeObject<List<BiddingPodiumCriteria<Guid>>>(item.BiddingWorkDataValue);
                biddingWorkDataID = item.BiddingWorkDataID;
            }
            
            try
            {
                // An empty list creates a new work-data record holding just this criterion. This
                // happens both when no row was found and when the row held no criteria.
                if (newlist.Count == 0)
                {
                    newlist.Add(model.Domain);
                    BiddingWorkData<Guid> _newbiddingworkdata = new BiddingWorkData<Guid>()
                    {
                        BiddingWorkDataEntity = "BiddingPodiumCriteria",
                        BiddingWorkDataUserID = User.GetADIdentifier(),
                        BiddingWorkDataValue = JsonConvert.SerializeObject(newlist)
                    };
                    auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.BiddingWorkData, Galsavel.Milefen.Core.Audit.Action.Create, Galsavel.Milefen.Core.Audit.Fact.None, User.GetADUserEmail());
                    BiddingWorkData<Guid> newbiddingworkdata = await _BiddingWorkDataService.Add(auditLog, _newbiddingworkdata);
                    return Json(model);
                }

                // At most one draft criterion may be first tiebreaker and one second. A new
                // criterion is refused only when it claims a slot that is already taken.
                if (newlist.Where(c => c.BiddingPodiumCriteriaFirstUnequal).Count() > 0)
                {
                    if (model.Domain.BiddingPodiumCriteriaFirstUnequal.Equals(true))
                    {
                        return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, "Ya existe un criterio como 1° Factor de desempate");
                    }
                }

                if (newlist.Where(c => c.BiddingPodiumCriteriaSecondUnequal).Count() > 0)
                {
                    if (model.Domain.BiddingPodiumCriteriaSecondUnequal.Equals(true))
                    {
                        return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, "Ya existe un criterio como 2° Factor de desempate");
                    }
                }

                // Duplicates are detected by criterion ID, so the same criterion cannot appear
                // twice in the draft, whatever its weight or flags.
                foreach (var item in newlist)
                {
                    if (item.PodiumCriteria.PodiumCriteriaID == model.PodiumCriteriaID)
                    {
                        return StatusCode((int)HttpStatusCode.HttpVersionNotSupported, "El criterio ya está agregado");
                    }
                }

                newlist.Add(model.Domain);

                // Reuses the ID of the last row read above, so the Update replaces that record's
                // JSON with the whole extended list.
                BiddingWorkData<Guid> biddingworkdata = new BiddingWorkData<Guid>()
                {
                    BiddingWorkDataID = biddingWorkDataID,
                    BiddingWorkDataEntity = "BiddingPodiumCriteria",
                    BiddingWorkDataUserID = User.GetADIdentifier(),
                    BiddingWorkDataValue = JsonConvert.SerializeObject(newlist)
                };

                auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.BiddingWorkData, Galsavel.Milefen.Core.Audit.Action.Update, Galsavel.Milefen.Core.Audit.Fact.None, User.GetADUserEmail());
                await _BiddingWorkDataService.Update(auditLog, biddingworkdata);

                return Json(model);
            }
            catch (Exception ex)
            {
                // Any exception inside this block, including a failed Add or Update, returns 500
                // with the exception object.
                return StatusCode((int)HttpStatusCode.InternalServerError, ex);
            }
        }
    }
}
