/*
 * Copies an existing contract into a new one and reports a contract's cancellation. It also serves
 * the contract form partial view with the user's permissions. Create loads the source contract and
 * saves it as a new record. It then links the new contract to its parent through a block record,
 * and finally marks the matching supplier's bidding offer with the extra awarded option.
 * RequestCancelationContract sets the cancel status and reason on a stored contract. It saves that
 * change only when model validation passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.Extensions.Options;
using System.ServiceModel;
using Microsoft.PowerBI.Api.V2.Models;
using Galsavel.Milefen.Core.Domain;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.IO;
using Galsavel.Milefen.UI.Services.Configuration;
using WebSite.Models.Extender;
using Galsavel.Milefen.Core.Domain.Bidding;
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Extensions;
using Action = Galsavel.Milefen.Core.Audit.Action;


namespace WebSite.Controllers.Contract
{
    public partial class ContractSystemController : BaseController
    {
        /// <summary>
        /// The stored contract for model.ContractID is loaded and reused as the template. Giving it
        /// a fresh ContractID makes CreateContracts store a new record, while model.ContractID
        /// still identifies the parent for the block link below.
        /// </summary>
        public async Task<IActionResult> Create(ContractViewModel model)
        {
            var awardedOption = (await _AwardedOptionService.GetList()).Data;

            // Only the first row of this configuration list is read. A value of exactly "1" clears
            // ContractCode, and any other value copies the code typed in
            // model.Domain.ContractCode.
            var validateModule = (await _ConfigurationTableService.GetListByOtherValues(auditLog, Guid.Empty, Guid.Empty, "ConsecutivoAutomaticoContrato")).Data;
            var statusList = (await _ContractStatusService.GetList()).Data;
            // The new contract takes the status flagged ContractStatusDefault, or null if no
            // status carries that flag.
            var status = statusList.Where(cs => cs.ContractStatusDefault).FirstOrDefault();
            var valnotencrypt = false;
            if (validateModule.FirstOrDefault().FeatureConfigurationCompanyValue.Equals("1"))
            {
                valnotencrypt = true;
            }

            var entity = await _service.Get(auditLog, model.ContractID);
            entity.ContractID = Guid.NewGuid();
            entity.ContractStatus = status;
            if (valnotencrypt)
            {
                entity.ContractCode = null;
            }
            else
            {
                entity.ContractCode = model.Domain.ContractCode;
            }
            entity.ContractName = model.Domain.ContractName;
            // Appends to the copied comments rather than replacing them. For example, existing "A"
            // with reason "B" becomes "A Comentario de generación adicional: B".
            entity.ContractComments = $"{entity.ContractComments} Comentario de generación adicional: {model.Domain.GenerateContractReasonComment}";
            entity.ProductID = model.ProductID;
            // Only the supplier's ID is set, pointing the copy at the supplier chosen in the
            // model.
            entity.Supplier = new Supplier<Guid>() {SupplierID = model.SupplierID};

            List<Contract<Guid>> contracts = new List<Contract<Guid>>();
            contracts.Add(entity);

            await CreateContracts(contracts);

            // The block marks the new contract as generated from ContractParent and records the
            // reason chosen by model.ReasonID together with the current user.
            ContractBlock<Guid> cblock = new ContractBlock<Guid>();
            cblock.Block = true;
            cblock.Contract = new Contract<Guid>(){ContractID = entity.ContractID};
            cblock.ContractParent = new Contract<Guid>(){ContractID = model.ContractID};
            cblock.GenerateContractReasonComment = model.Domain.GenerateContractReasonComment;
            cblock.GenerateContractReason = new GenerateContractReason<Guid>(){GenerateContractReasonID = model.ReasonID};
            cblock.User = User.GetADIdentifier();

            // Awaited, so the link is saved before the steps below run.
            await CreateBlockContract(cblock);

            // The offers for this bidding and product are filtered in memory to the first one
            // whose supplier matches model.SupplierID. That offer is then reloaded by its ID so
            // the update works on a full record.
            var biddingOfferSupplier = (await _BiddingOfferSupplier.GetListByOtherValues(auditLog, model.BiddingID, model.ProductID, "")).Data;
            var bosupplier = biddingOfferSupplier.Where(bs => bs.BiddingSupplier.Supplier.SupplierID.Equals(model.SupplierID)).FirstOrDefault();
            var boupdate = await _BiddingOfferSupplier.Get(auditLog, bosupplier.BiddinOfferSupplierID);

            var selectedOption = boupdate;
            // The first awarded option flagged AwardedOptionExtra replaces the offer's current
            // option.
            selectedOption.AwardedOption = awardedOption.Where(ao => ao.AwardedOptionExtra).FirstOrDefault();
            // The offer keeps its own bidding supplier, the one found above for model.SupplierID.
            selectedOption.BiddingSupplier = new BiddingSupplier<Guid>(){BiddingSupplierID = bosupplier.BiddingSupplier.BiddingSupplierID};

            auditLog.SetValues(auditLog, Entity.BiddingOfferSupplier, Action.Create, Fact.Management, User.GetADUserEmail());
            await _BiddingOfferSupplier.Update(auditLog, selectedOption);

            // The response echoes the incoming model, so it does not carry the new contract's ID.
            return Json(model);
        }
        
        /// <summary>
        /// The view model carries only the contract ID plus the membership permissions for the
        /// current user's role on the contracts view.
        /// </summary>
        public async Task<IActionResult> GetFormPartialByDataSource(Guid Id)
        {
            var model = new WebSite.Models.Extender.ContractViewModel();
            model.Domain = new WebSite.Models.Extender.ContractModel(){ContractID = Id};

            try
            {
                var roleus = User.GetADUserRole();
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, roleus, Modulos.MaestrosFuncionales, Vistas.Contratos);
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> error)
            {
                // WCF faults are returned as status 505 with the fault message. Other exceptions
                // return 500 with the exception object.
                return StatusCode(505, error.Message);
            }
            catch (Exception error)
            {
                return StatusCode(500, error);
            }
        }

        public async Task<IActionResult> RequestCancelationContract(ContractViewModel model)
        {
            var status= (await _ContractStatusService.GetList()).Data;

            var entity = await _service.Get(auditLog, model.Domain.ContractID);
                        
            // The contract takes the first status flagged ContractStatusCancel.
            entity.ContractStatus = status.Where(s => s.ContractStatusCancel).FirstOrDefault();
            entity.ContractStatusReason = model.Domain.ContractStatusReason;

            try
            {

                // Status and reason are set before this check, but nothing is saved unless
                // validation passed. The response is Json(model) in both cases, so it does not
                // show whether the update happened.
                if (ModelState.IsValid)
                {
                    auditLog.SetValues(auditLog, Entity.Contract,  Action.Create, Fact.Management, User.GetADUserEmail());
                    await _service.Update(auditLog, entity);
                }

                return Json(model);
            }
            catch (FaultException<ExceptionDetail> error)
            {
                return StatusCode(505, error.Message);
            }
            catch (Exception error)
            {
                // Here a non-fault exception is serialized as the JSON body with the default
                // status code.
                return Json(error);
            }
        }

    }
}
