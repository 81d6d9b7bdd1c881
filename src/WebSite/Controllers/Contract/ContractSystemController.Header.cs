/*
 * Builds the partial view for one contract. It loads the contract by Id through _service, copies
 * selected fields into a ContractModel, flags cancellation from the contract status, and adds
 * membership information for the current user's AD role. Service faults return status 505; any
 * other exception returns 500.
 */
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Mvc;
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using WebSite.Models.Extender;

namespace WebSite.Controllers.Contract
{
    /// <summary>
    /// Controlador para administración de contratos
    /// </summary>
    public partial class ContractSystemController : BaseController
    {
        public async Task<IActionResult> GetPV(Guid Id)
        {
            try
            {
                ContractViewModel lContractViewModel = new ContractViewModel();
                lContractViewModel.Identifier = Id;

                var _contract = await _service.Get(auditLog, Id);
               
                lContractViewModel.ContractCanceled = false;
                // ContractCanceled ends up true only when the loaded status has
                // ContractStatusDefault set, and false otherwise.
                if (_contract.ContractStatus.ContractStatusDefault)
                {
                    lContractViewModel.ContractCanceled = true;
                }

                // Membership information is looked up for the CreacionEdicionContratos view.
                lContractViewModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Contratos, Vistas.CreacionEdicionContratos);

                // This is a second lookup with the same role and module, for the
                // ConsultarContratos view; both results go to the view.
                lContractViewModel.MemberShipContract = await _serviceMemberShip.GetInformation(auditLog, this.User.GetADUserRole(), Modulos.Contratos, Vistas.ConsultarContratos);

                // Only these fields reach the view. Any other contract data is not copied.
                lContractViewModel.Domain = new ContractModel()
                {
                    ContractID = _contract.ContractID,
                    ContractStartDate = _contract.ContractStartDate,
                    ContractEndDate = _contract.ContractEndDate,
                    ContractName = _contract.ContractName,
                    ContractCode = _contract.ContractCode,
                    ContractComments = _contract.ContractComments,
                    Bidding = _contract.Bidding,
                    Currency = _contract.Currency,
                    PaymentMethod = _contract.PaymentMethod,   
                    ContractStatus = _contract.ContractStatus,
                    Supplier = _contract.Supplier,
                    ContractStatusReason = _contract.ContractStatusReason,
                };              

                return PartialView(lContractViewModel);
            }
            catch (FaultException<ExceptionDetail> error)
            {
                // A FaultException<ExceptionDetail> returns 505 with only the fault message, which
                // keeps it apart from other errors.
                return StatusCode(505, error.Message);
            }
            catch (Exception error)
            {
                // The whole exception object is passed as the response body.
                return StatusCode(500, error);
            }
        }

    }
}
