/*
 * Serves the partial views used to edit a contract, join contracts, view one contract product and
 * change contract products, and records contract joins on POST. Each GET action builds a view
 * model, fills MemberShip from _serviceMemberShip using the current user's role and a view
 * constant, and returns PartialView. EditFormContract also stores the contract id in session and
 * derives display flags from the contract status and two join lists. JoinContracts adds one join
 * per submitted contract. Each action returns status 505 with the message for
 * FaultException<ExceptionDetail> and 500 for any other exception.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Models.Extender;
using Action = Galsavel.Milefen.Core.Audit.Action;
using ContractViewModel = WebSite.Models.Extender.ContractViewModel;

namespace WebSite.Controllers.Contract
{
    public partial class ContractSystemController : BaseController
    {   
        /// <summary>
        /// Loads the contract by Id and derives the flags that the edit view uses to decide what it
        /// shows.
        /// </summary>
        public async Task<IActionResult> EditFormContract(Guid Id)
        {
            try{
                var model = new ContractViewModel();
                // The id is saved in session as a string under "ContractID", so later requests in
                // the same session can read it without it being passed again.
                HttpContext.Session.SetString("ContractID", Id.ToString());
                model.Identifier = Id;            

                // The result is used below without a null check, so a missing contract surfaces as
                // an exception in the generic catch and returns 500.
                var contract = await _service.Get(auditLog,Id);     


                // Starts false and is turned true only by the status check below.
                model.ContractCanceled = false;
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, 
                                    User.GetADUserRole(), 
                                    Modulos.Administracion_Contratos, 
                                    Vistas.Administracion_Contratos_operaciones,
                                    null);
                // Same lookup as the one above except for the view constant, which covers the
                // contract operation details view instead of the operations view.
                model.MemberShipContract = await _serviceMemberShip.GetInformation(auditLog, 
                                    User.GetADUserRole(), 
                                    Modulos.Administracion_Contratos, 
                                    Vistas.Administracion_Contratos_Ver_Detalles_Operaciones_Contrato,                               
                                    null);

                // Either flag is enough. For example, an agreed contract gets ContractCanceled
                // true, and so does one in the default status.
                if(contract.ContractStatus.ContractStatusDefault || contract.ContractStatus.ContractStatusAgree)
                {
                    model.ContractCanceled = true;
                }
          
                // ListShow looks up join candidates by the contract's bidding and this contract,
                // with an empty string and null as the remaining arguments. ListModal looks up
                // joins by this contract alone.
                GridResult<JoinContract<Guid>> ListShow = await _ServiceJoinContract.GetListParent2(auditLog, contract.Bidding.BiddingID, Id,"", null);
                GridResult<JoinContract<Guid>> ListModal = await _ServiceJoinContract.GetListParent(auditLog, Id, null);

                // Joining needs both at least one candidate and the agreed status. An agreed
                // contract with an empty ListShow leaves CanJoin unset here.
                if (ListShow.Data.Count() > 0 && contract.ContractStatus.ContractStatusAgree){                  
                    model.CanJoin = true;
                }              

                // HasJoined only depends on ListModal having any rows, whatever the contract
                // status is.
                if (ListModal.Data.Count() > 0 ){                  
                    model.HasJoined = true;
                }

                var Company = await _CompanyService.GetFirst(auditLog);
                // CompanyType mirrors the logistic operator flag of the first company returned.
                if (Company.CompanyType.CompanyTypeLogisticOperator){model.CompanyType = true;}else{model.CompanyType = false;}


                // Only the listed fields are copied into the view's ContractModel; any other
                // contract property does not reach the view.
                model.Domain = new ContractModel{                  
                           ContractID =contract.ContractID,
                            ContractStartDate = contract.ContractStartDate,
                            ContractEndDate = contract.ContractEndDate,
                            ContractName = contract.ContractName,
                            ContractCode = contract.ContractCode,
                            ContractComments = contract.ContractComments,
                            Bidding = contract.Bidding,
                            Currency= contract.Currency,
                            PaymentMethod =  contract.PaymentMethod,
                            ContractStatus= contract.ContractStatus,
                            Supplier = contract.Supplier,
                            ContractStatusReason = contract.ContractStatusReason
                };

                return PartialView(model);
     
            }
            catch (FaultException<ExceptionDetail> exception)
            {
                return StatusCode(505, exception.Message);
            }
            catch (Exception exception)
            {
                return StatusCode(500, exception);
            }            
        }


        /// <summary>
        /// Passes the bidding id, contract id and IsJoin through to the view unchanged, adding only
        /// the permissions for the join-contracts view.
        /// </summary>
        public async Task<IActionResult> JoinForm(Guid BiddingID,Guid ContractID, bool IsJoin)
        {
            try{
                var model = new JoinContractViewModel();

                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, 
                        User.GetADUserRole(),
                        Modulos.Administracion_Contratos, 
                        Vistas.Administracion_Contratos_Unir_Contratos,
                        null);       

                model.BiddingID = BiddingID;
                model.ContractID = ContractID;
                model.IsJoin = IsJoin;

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> exception)
            {
                return StatusCode(505, exception.Message);
            }
            catch (Exception exception)
            {
                return StatusCode(500, exception);
            }            
        }

        /// <summary>
        /// Loads one contract product by Id and copies its fields, including the lock state,
        /// comment and reason, into the view model.
        /// </summary>
        public async Task<IActionResult> ProductItem(Guid Id)
        {
            try{
                var model = new ContractProductViewModel();

                // data is read field by field with no null check, so an unknown Id ends in the
                // generic catch.
                var data = await _serviceproduct.Get(auditLog, Id);

                model.Domain = new ContractProductModel{
                                        ContractProductID = data.ContractProductID,
                                        Contract = data.Contract,                                        
                                        Product = data.Product,
                                        ContractProductQuantity = data.ContractProductQuantity,
                                        ContractProductComment =data.ContractProductComment,
                                        ContractProductDeliveryDate = data.ContractProductDeliveryDate,
                                        BiddingOfferSupplier = data.BiddingOfferSupplier,
                                        ContractProductLock = data.ContractProductLock,
                                        ContractProductLockComment = data.ContractProductLockComment,
                                        ContractProductLockReason = data.ContractProductLockReason
                };

                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, 
                        User.GetADUserRole(),
                        Modulos.Administracion_Contratos, 
                        Vistas.Administracion_Contratos_Ver_Detalles_Producto_Contrato,
                        null);

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> exception)
            {
                return StatusCode(505, exception.Message);
            }
            catch (Exception exception)
            {
                return StatusCode(500, exception);
            }            
        }


        /// <summary>
        /// Joins each contract in model.ListContracts to the principal contract model.ContractID.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> JoinContracts(JoinContractViewModel model)
        {
            try
            {
                // Each item makes its own Add call. If one call throws, the earlier calls have
                // already been made and the response is the error status, not "ok". A null list
                // throws before any Add.
                foreach (var item in model.ListContracts)
                {

                    // model.Domain is rebuilt on every pass, so after the loop it holds only the
                    // last pair. The joined contract carries its name as well as its id.
                    model.Domain = new JoinContractModel{
                        Contract_Principal = new Contract<Guid>{                                                
                            ContractID= model.ContractID },
                        Contract_Join = new Contract<Guid>{
                            ContractID= item.ContractID,
                            ContractName = item.ContractName
                        }
                    };

                    // The audit entry is set to an insert on the join-contract entity with the
                    // user's email before each Add, so every call is logged with these values.
                    auditLog.SetValues(auditLog, Entity.CM_Join_Contract, Action.Insert, Fact.Information, User.GetADUserEmail());                    

                    var result = await _ServiceJoinContract.Add(auditLog, model.Domain);
                }


                // Returned after all items succeed, and also when ListContracts is empty.
                return Json("ok");
            }
            catch (FaultException<ExceptionDetail> exception)
            {
                return StatusCode(505, exception.Message);
            }
            catch (Exception exception)
            {
                return StatusCode(500, exception);
            }
        }


         /// <summary>
         /// Passes only the contract id and the permissions for the change-product view; the
         /// contract itself is not loaded here.
         /// </summary>
         public async Task<IActionResult> Edit(Guid Id)
        {
            try{
                var model = new ContractViewModel();
                model.ContractID = Id; 

                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, 
                                    User.GetADUserRole(), 
                                    Modulos.Administracion_Contratos, 
                                    Vistas.Administracion_Contratos_Cambiar_Producto_Contrato,
                                    null);

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> exception)
            {
                return StatusCode(505, exception.Message);
            }
            catch (Exception exception)
            {
                return StatusCode(500, exception);
            }
        }

    }
}
