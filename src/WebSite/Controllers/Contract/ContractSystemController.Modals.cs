/*
 * Serves the partial views behind the contract screen's modal dialogs, plus a bulk contract insert
 * and a close-date update. Each view action builds its view model from the request values,
 * attaches membership information fetched for the user's role and a module/view key, and returns
 * it as a partial view. Every action except ModalJoin maps FaultException<ExceptionDetail> to
 * status 505 with the fault message and any other exception to status 500. All actions use the
 * shared auditLog member, which SetValues stamps with entity, action, fact and user email before a
 * service write.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using System.ServiceModel;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Company;
using Kendo.Mvc.UI;
using Kendo.Mvc.Extensions;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Infrastructure;
using WebSite.Models.Extender;
using WebSite.Models;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Galsavel.Milefen.Core.Domain.Product;

namespace WebSite.Controllers.Contract
{
    public partial class ContractSystemController : BaseController
    {
        /// <summary>
        /// Stamps the audit record as Contract/RetrieveAll/Information and then hands the whole
        /// list to _service.Add in one call, returning whatever list the service gives back rather
        /// than the input list.
        /// </summary>
        private async Task<List<Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>>> InsertMasive(List<Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>> contratos)
        {
            auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.Contract, Galsavel.Milefen.Core.Audit.Action.RetrieveAll, Galsavel.Milefen.Core.Audit.Fact.Information, User.GetADUserEmail());
            List<Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>> data = await _service.Add(auditLog, contratos, User.GetADUserEmail()).ConfigureAwait(false);
            return data;
        }

        public async Task<IActionResult> ModalContractAdjuntar(Guid Id)
        {
            try
            {
                var model = new ContractViewModel()
                {
                    ContractID = Id
                };
                // The membership lookup is keyed by the caller's role, the Solicitudes module and
                // the AgregarContrato view; the same pattern recurs in every action below with a
                // different view key.
                var memberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Solicitudes, Vistas.AgregarContrato, null).ConfigureAwait(false);
                model.MemberShip = memberShip;

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // Only the fault's message goes back here, while the generic handler below puts
                // the exception object itself in the response body.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> ModalContractProducto(Guid SupplierID, Guid ContractID, Guid ProductID)
        {
            try
            {
                var contractProduct = new ContractProductViewModel()
                {
                    ProductID = ProductID,
                    ContractID = ContractID,
                    SupplierID = SupplierID
                };

                // ProductID is sent as a string while SupplierID and ContractID stay Guids; the
                // result is a grid page of which only the first row is used.
                GridResult<ContractProduct<Guid>> data = await _serviceproduct.GetListByOtherValues(auditLog, SupplierID, ContractID, ProductID.ToString(), null).ConfigureAwait(false);

                // FirstOrDefault yields null when nothing matches, so the property reads below
                // then throw NullReferenceException and the request ends in the 500 handler.
                ContractProduct<Guid> list = data.Data.FirstOrDefault();
                contractProduct.Domain = new ContractProductModel()
                {
                    ContractProductID = list.ContractProductID,
                    Contract = list.Contract,
                    Product = list.Product,
                    ContractProductQuantity = list.ContractProductQuantity,
                    ContractProductComment = list.ContractProductComment,
                    ContractProductDeliveryDate = list.ContractProductDeliveryDate,
                    BiddingOfferSupplier = list.BiddingOfferSupplier,
                    ContractProductLock = list.ContractProductLock

                };
                // Requires the returned row to carry its Contract and that contract's Bidding; a
                // missing link throws and likewise becomes a 500.
                contractProduct.BiddingID = list.Contract.Bidding.BiddingID;
                contractProduct.ProductID = ProductID;
                var memberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Solicitudes, Vistas.ListaContratoDetalle, null).ConfigureAwait(false);
                contractProduct.MemberShip = memberShip;

                return PartialView(contractProduct);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        [HttpPost]
        public async Task<IActionResult> ModalContractClose(ContractViewModel model)
        {
            // This load runs before the try block, so an exception from Get is not mapped to 505
            // or 500. Only ContractEndDate is copied from the posted model; every other field
            // keeps its stored value.
            Galsavel.Milefen.Core.Domain.Contract.Contract<Guid> Entiti = await _service.Get(auditLog, model.Domain.ContractID).ConfigureAwait(false);
            Entiti.ContractEndDate = model.Domain.ContractEndDate;
            try
            {
                // Validation is checked only after the load, so an invalid post still costs one
                // Get call but never reaches Update; it returns 400 with the ModelState errors.
                if (ModelState.IsValid)
                {

                    auditLog.SetValues(auditLog, Galsavel.Milefen.Core.Audit.Entity.Contract, Galsavel.Milefen.Core.Audit.Action.Update, Galsavel.Milefen.Core.Audit.Fact.Success, User.GetADUserEmail());
                    await _service.Update(auditLog, Entiti).ConfigureAwait(false);
                }
                else
                {
                    return BadRequest(ModelState);
                }
                // Echoes the posted model, not the updated entity, so the client sees only what it
                // sent.
                return Json(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> ModalCreate(Guid Id)
        {
            try
            {
                // The incoming Id fills ContractStatusID, not ContractID, unlike
                // ModalContractAdjuntar, which uses its Id as the contract key.
                var model = new ContractViewModel()
                {
                    ContractStatusID = Id
                };
                var memberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Solicitudes, Vistas.NuevoContrato, null).ConfigureAwait(false);
                model.MemberShip = memberShip;
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> ModalJoin(Guid BiddingID, Guid ContractID, bool IsJoin)
        {
            // No try/catch here, so a failing membership lookup propagates instead of becoming a
            // 505 or 500 response.
            var data = new JoinContractViewModel();
            var memberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Solicitudes, Vistas.UnirAContrato, null).ConfigureAwait(false);
            data.MemberShip = memberShip;

            data.BiddingID = BiddingID;
            data.ContractID = ContractID;
            data.IsJoin = IsJoin;
            return PartialView(data);
        }

        public async Task<IActionResult> ModalOffer(Guid ProductID, Guid BiddingID, bool Lock)
        {
            try
            {
                var model = new BiddingOfferSupplierViewModel()
                {
                    ProductID = ProductID,
                    BiddingID = BiddingID
                };
                var memberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Solicitudes, Vistas.ContratoDetalleOferta, null).ConfigureAwait(false);
                model.MemberShip = memberShip;
                // The Lock flag is passed through unchanged as LockConcurrence for the offer view.
                model.LockConcurrence = Lock;
                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
    }
}
