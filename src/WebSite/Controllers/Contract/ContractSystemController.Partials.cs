/*
 * Serves the contract screens and saves new contracts. Index and AddPartials build view models
 * carrying the user's permissions from the membership service, and FromAdd builds a bidding-based
 * registration form using two company feature flags. SaveContract takes a batch of contracts
 * posted as JSON, checks and fills each one, then creates them all in a single service call. Every
 * service call is passed the controller's shared auditLog. In the actions with try blocks, service
 * faults become status 505 and any other exception becomes 500.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Data;
using WebSite.Models.Extender;
using System.Threading.Tasks;
using System.ServiceModel;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services;
using Newtonsoft.Json.Linq;
using Galsavel.Milefen.Core.Domain.Bidding;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Audit;
using Action = Galsavel.Milefen.Core.Audit.Action;



namespace WebSite.Controllers.Contract
{
    public partial class ContractSystemController : BaseController        
 

    {

        [Authorize(Roles = @"RALLANO/IG/ESRI/Registrador_Contratos,
                             RALLANO/IG/ESRI/Administrador_Contratos,
                             RALLANO/IG/ESRI/Auditor_Contratos,
                             RALLANO/IG/ESRI/Administrador_RALLANO,
                             RALLANO/IG/ESRI/Administrador_Contratos_IG,DALTETECAdmin,DALTETECUser,DALTETECAnalyst,DALTETECDirector,DALTETECCoordinator")]
        public async Task<IActionResult> Index()
        {
            try
            {

                var model = new ContractViewModel();

                var contractStatus = await _ContractStatusService.GetList();

                // The initial status is the first one flagged ContractStatusDefault, or null if
                // none is flagged.
                model.Domain = new ContractModel()
                {
                    ContractStatus = contractStatus.Data.Where(cs => cs.ContractStatusDefault == true).FirstOrDefault()
                };

                // Loads the role's permissions for the Actualizar_Contrato view so the page can
                // show or hide actions.
                var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Contrato, Vistas.Actualizar_Contrato);
                model.MemberShip = memberShip;


                return View(model);

            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // This catch must come before the general Exception catch, or the more specific
                // fault would never reach it.
                return StatusCode(505, ex.Message);

            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }

        /// <summary>
        /// Sets the shared auditLog to ContractBlock, Add and the user's email before calling the
        /// service, so the audit entry records this action.
        /// </summary>
        private async Task<Galsavel.Milefen.Core.Domain.Contract.ContractBlock<Guid>> CreateBlockContract(Galsavel.Milefen.Core.Domain.Contract.ContractBlock<Guid> contractblock)
        {
            auditLog.SetValues(auditLog, Entity.ContractBlock, Action.Add, Fact.CreateAblockContract, User.GetADUserEmail());

            return await _ContractBlockService.Add(auditLog, contractblock);
        }

        public async Task<IActionResult> SaveContract([FromBody]ContractViewModel model)
        {
            // Reads the "ConsecutivoAutomaticoContrato" company setting, using empty GUIDs for
            // both keys, to decide whether contract codes are generated automatically.
            GridResult<FeatureConfigurationCompany<Guid>> consecutivoAutomatico = await
            _ConfigurationTableService.GetListByOtherValues(auditLog, Guid.Empty, Guid.Empty, "ConsecutivoAutomaticoContrato");

            ContractStatus<Guid> contractstatus;

            var condition = await _ContractStatusService.GetList();
            contractstatus = condition.Data.Where(cs => cs.ContractStatusDefault == true).FirstOrDefault();

            bool autoCode = false;

            // Only the first row's value is checked, and it must equal exactly "1": a value of
            // "true" or " 1" leaves autoCode false.
            if (consecutivoAutomatico.Data.FirstOrDefault().FeatureConfigurationCompanyValue.Equals("1"))
            {
                autoCode = true;
            }

            try
            {
                foreach (var Contrato in model.ListContracts)
                {
                    // One contract with a missing code or name rejects the whole batch with 505.
                    // Nothing has been saved yet, because creation happens only after the loop
                    // ends.
                    if (String.IsNullOrEmpty(Contrato.ContractCode) || String.IsNullOrEmpty(Contrato.ContractName) ||
                        Contrato.ContractStartDate.Equals(null) || Contrato.ContractEndDate.Equals(null))
                        return StatusCode(505, "Los campos son obligatorios");

                    // Bidding, payment method and currency are taken from the model's top-level
                    // IDs, so every contract in the batch shares them.
                    Contrato.Bidding = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>()
                    {
                        BiddingID = model.BiddingID
                    };

                    Contrato.PaymentMethod = new Galsavel.Milefen.Core.Domain.IFF.PaymentMethod<Guid>
                    {
                        PaymentMethodID = model.PaymentMethodID
                    };

                    Contrato.Currency = new Galsavel.Milefen.Core.Domain.IFF.Currency<Guid>
                    {
                        CurrencyID = model.CurrencyID
                    };

                    // With automatic codes on, the code is cleared after validation, so clients
                    // still have to send a non-empty placeholder code.
                    if (autoCode == true)
                    {
                        Contrato.ContractCode = null;
                    }

                    Contrato.ContractStatus = contractstatus;
                    // Each contract gets a new GUID, replacing any ID the client sent.
                    Contrato.ContractID = System.Guid.NewGuid();
                }
            }
            catch (Exception)
            {
                // Any exception thrown in the loop, such as a null ListContracts, returns the same
                // required-fields message.
                return StatusCode(505, "Los campos son obligatorios");
            }


            // The whole list goes to the service in one call. The returned list is discarded and
            // the client just receives "OK".
            await CreateContracts(model.ListContracts);

            return Json("OK");

        }




        private async Task<List<Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>>> CreateContracts(List<Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>> contratos)
        {
            return await _service.Create(auditLog,contratos);
        }

       
        public async Task<IActionResult> AddPartials(Guid Id)
        {
            try
            {

                ContractViewModel viewModel = new ContractViewModel();

                viewModel.ContractID = Id;


                // Loads permissions for the Tabla_Parciales view for the contract whose ID is
                // carried in the model.
                var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Contrato, Vistas.Tabla_Parciales);

                viewModel.MemberShip = memberShip;





                return PartialView(viewModel);

            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);

            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }




        public async Task<IActionResult> FromAdd(Guid Id)
        {
            try
            {

                // Loads the bidding by Id so the form can start from its currency and payment
                // method.
                Bidding<Guid> bidding = await _serviceBidding.Get(auditLog, Id);



                GridResult<FeatureConfigurationCompany<Guid>> consecutivoAutomatico = await _ConfigurationTableService.GetListByOtherValues(auditLog, Guid.Empty, Guid.Empty, "ConsecutivoAutomaticoContrato");
                // Reads the "AutomaticContractAgree" setting, which is turned into a flag the same
                // way as the code setting.
                GridResult<FeatureConfigurationCompany<Guid>> contratosAutomaticos = await _ConfigurationTableService.GetListByOtherValues(auditLog, Guid.Empty, Guid.Empty, "AutomaticContractAgree");


                bool autoCode = false;

                if (consecutivoAutomatico.Data.FirstOrDefault().FeatureConfigurationCompanyValue.Equals("1"))
                {
                    autoCode = true;
                }

                ContractViewModel viewModel = new ContractViewModel();

                var memberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Contrato, Vistas.Registrar_Contrato);

                viewModel.MemberShip = memberShip;

                viewModel.AutoCode = autoCode;
                // Set to true only when the first row's value is exactly "1".
                viewModel.AutomaticContractAgree = contratosAutomaticos.Data.FirstOrDefault().FeatureConfigurationCompanyValue.Equals("1");
                viewModel.BiddingID = Id;


                // Domain pre-fills the form from the bidding, and BiddingID above keeps the link
                // for the later save.
                viewModel.Domain = new ContractModel()
                {
                    Currency = bidding.Currency,
                     PaymentMethod = bidding.PaymentMethod,
                     Bidding = bidding
                };





                return PartialView(viewModel);

            }
            catch (FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);

            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }


    }
}
