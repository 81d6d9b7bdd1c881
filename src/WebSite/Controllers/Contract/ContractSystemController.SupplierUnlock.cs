/*
 * Controller actions for the contract screens: building a supplier view, deleting join-contract
 * links, and applying a manual lock or unlock to a contract product. Each action reads request
 * data, calls injected services, and returns a partial view, JSON, or an error status code. All of
 * them share the controller's auditLog field, and SetValues is called on it before each write so
 * that the entity and action recorded match the call that follows. Clearing a product lock also
 * lifts every supplier block on that contract and product, and moves each blocked contract to the
 * cancel status.
 */
#region

using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Extensions.Options;
using WebSite.Models.Extender;

#endregion

namespace WebSite.Controllers.Contract
{
    public partial class ContractSystemController : BaseController
    {
        
        /// <summary>
        /// The model is built from three lookups: supplier offers for the bidding and product, the
        /// "ConsecutivoAutomaticoContrato" configuration row, and the membership information for
        /// the current user's role. The product name comes from the first supplier row, and the
        /// auto-code flag comes from the first configuration row.
        /// </summary>
        public async Task<IActionResult> GetView(System.Guid BiddingID, System.Guid ProductID,System.Guid ContractID)
        {
            try
            {
                var model=new ContractViewModel();
                model.BiddingID = BiddingID;
                model.ProductID = ProductID;
                model.ContractID = ContractID;      
                var result1 = await _BiddingOfferSupplier.GetContractsExtraforCreate(auditLog, BiddingID, ProductID, "" );              
                var result2 = await _ConfigurationTableService.GetListByOtherValues(auditLog, System.Guid.Empty, System.Guid.Empty, "ConsecutivoAutomaticoContrato");
                // AutoCode becomes true only when the stored value is exactly the string "1"; any
                // other value leaves the model's default.
                if (result2.Data.FirstOrDefault().FeatureConfigurationCompanyValue.Equals("1"))
                {
                    model.AutoCode = true;
                }               
                model.lstsupplier = result1.Data.ToList();
                model.ProductName = result1.Data.FirstOrDefault().BiddingProduct.Product.ProductName;                
                // Domain starts with an empty GenerateContractReason instead of being left null.
                model.Domain = new ContractModel { GenerateContractReason = new GenerateContractReason<System.Guid>() };
                var result = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.IFF, Vistas.IFFContract);
                model.MemberShip = result;
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // Service faults return their message with status 505; any other exception returns
                // status 500 carrying the exception object.
                return StatusCode(505, ex.Message);
            }
            catch (System.Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// Each submitted row is deleted as a join contract, built from its own ID, the model's
        /// ContractID as the principal contract, and the joined contract's ID and name. Because the
        /// try block sits inside the loop, an error on one row returns at once. Rows already
        /// deleted stay deleted, and the later rows are not processed.
        /// </summary>
        public async Task<IActionResult> Save(JoinContractViewModel model)
        {
              foreach(JoinContract<System.Guid> row in model.ListOptions)
              {
                  try
                  {
                      var entity = new JoinContract<System.Guid>()
                      {
                          JoinContractID=row.JoinContractID,
                          Contract_Principal = new Contract<System.Guid>(){ContractID=model.ContractID},
                          Contract_Join = new Contract<System.Guid>(){ ContractID = row.Contract_Join.ContractID, ContractName = row.Contract_Join.ContractName }
                      };
                      // The shared audit log is marked as a JoinContract Delete before each row's
                      // delete call.
                      auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.JoinContract, Galsavel.Milefen.Core.Audit.Action.Delete,Galsavel.Milefen.Core.Audit.Fact.None ,this.User.GetADUserEmail());
                      await _ServiceJoinContract.Delete(auditLog, entity);
                  }
                 catch (FaultException<ExceptionDetail> ex)
                    {
                        return StatusCode(505, ex.Message);
                    }
                    catch (System.Exception ex)
                    {
                        return StatusCode(500, ex);
                    }
              }
                // This is reached only when every row is deleted without error, or immediately
                // when ListOptions is empty.
                return Json("ok");
        }

        /// <summary>
        /// Actualiza el estado de "Bloqueo del proveedor"
        /// </summary>        
        private async Task UpdBlockContract(ContractBlock<System.Guid> contractblock)
        {
                auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.ContractBlock, Galsavel.Milefen.Core.Audit.Action.Update,Galsavel.Milefen.Core.Audit.Fact.None ,this.User.GetADUserEmail());
                await _ContractBlockService.Update(auditLog, contractblock);
        }

        /// <summary>
        /// The stored product is loaded, and only the lock reason (by ID alone), comment and flag
        /// are copied onto it before the update. The Get call sits outside the try block, so its
        /// exceptions are not turned into status codes.
        /// </summary>
        public async Task<IActionResult> UpdateManual(ContractProductViewModel model)
        {
                model.Domain.ContractProductLockReason = new ContractProductLockReason<System.Guid>() { ContractProductLockReasonID = model.ContractProductLockReasonID };
                var response = await _serviceproduct.Get(auditLog, model.Domain.ContractProductID);
                var data = response;
                data.ContractProductLockReason = model.Domain.ContractProductLockReason;
                data.ContractProductLockComment = model.Domain.ContractProductLockComment;
                data.ContractProductLock = model.Domain.ContractProductLock;
                try
                {
                    auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.ContractProduct, Galsavel.Milefen.Core.Audit.Action.Update,Galsavel.Milefen.Core.Audit.Fact.None ,this.User.GetADUserEmail());
                    await _serviceproduct.Update(auditLog, data);
                    // Further work happens only when the product ends up unlocked; setting the
                    // lock stops after the product update.
                    if (!data.ContractProductLock)
                    {

                        #region  DESBLOQUEO DE PROVEEDORES 

                        // Blocks are looked up by the stored product's contract and product IDs,
                        // not by values from the request.
                        var result1 = await _ContractBlockService.GetListByOtherValues(auditLog, data.Contract.ContractID, data.Product.ProductID, string.Empty);

                        if (result1.Data.Any())
                        {
                            foreach (var item in result1.Data)
                            {
                                // Each block is cleared and stamped with the current user's AD
                                // identifier before it is saved.
                                item.Block = false;
                                item.User = this.User.GetADIdentifier();
                                // Awaited, so the block is lifted before the contract is fetched
                                // and updated, and its exceptions reach the catch blocks below.
                                await this.UpdBlockContract(item);
                                var contract = await _service.Get(auditLog, item.Contract.ContractID);

                                // The status list is fetched again for every block, and its first
                                // status flagged ContractStatusCancel is assigned to the block's
                                // contract.
                                var resultstatus = await _ContractStatusService.GetList();
                                var status = resultstatus.Data.Where(x => x.ContractStatusCancel).FirstOrDefault();
                                contract.ContractStatus = status;
                                // The audit values are reset to a Contract Update, because
                                // UpdBlockContract left them set for ContractBlock.
                                auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.Contract, Galsavel.Milefen.Core.Audit.Action.Update,Galsavel.Milefen.Core.Audit.Fact.None ,this.User.GetADUserEmail());
                                await _service.Update(auditLog, contract);

                                contract = null;

                            };
                      
                        }
                        #endregion

                    }
                }
                catch (FaultException<ExceptionDetail> ex)
                {
                    return StatusCode(505, ex.Message);
                }
                catch (System.Exception ex)
                {
                    return StatusCode(500, ex);
                }

                // The submitted model is echoed back as JSON, not the stored product.
                return Json(model);
        }
    }
}
