/*
 * Serves partial views for the bidding screens' tabs and runs the automatic award for one bidding
 * product. Each view action follows the same path. It loads data through the injected services
 * using the shared auditLog. It fills a view model and attaches the membership information for the
 * current user's role, module and view. Service faults are returned with status 505 and the fault
 * message. Any other exception is returned with status 500 and the exception object.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Infrastructure;
using Kendo.Mvc;
using Kendo.Mvc.UI;
//Referencia a las entidades de negocios
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.Concurrence;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.Rest;
using Newtonsoft.Json;
using System.Security.Cryptography;
// Clases del ViewModel
using WebSite.Models;
using WebSite.Models.Extender;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {


        /// <summary>
        /// Builds the edit tab for one bidding. Visible is copied straight into SubTabVisible, and
        /// StatusBidding records whether the bidding can still be maintained. The supplier list
        /// depends on whether the bidding is private or public.
        /// </summary>
        public async Task<IActionResult> GetTabBiddingUpdate(Guid Id, bool Visible = false)
        {
            try
            {
                BiddingViewModel _BiddingViewModel;
                _BiddingViewModel = new BiddingViewModel();

                _BiddingViewModel.SubTabVisible = Visible;

                // The bidding and its status are dereferenced without checks, so a null result
                // ends in the general handler with status 500.
                Bidding<Guid> oBidding = await _serviceBidding.Get(auditLog, Id);
                // Se valida si la licitacion esta Abierta para mantenimiento
                Guid statusBiddingPrepared = new Guid("E2E46B5C-ACE7-409C-8BA2-B8BA295599BA"); //Estado Cerrado
                Guid statusBiddingAwarded = new Guid("D42EF734-3A96-43A2-9C40-C8B0768297E8"); //Estado Cerrado

                // Only the two status IDs above turn editing off. Any other status, including one
                // added later, leaves StatusBidding true.
                if (oBidding.BiddingStatus.BiddingStatusID == statusBiddingPrepared || oBidding.BiddingStatus.BiddingStatusID == statusBiddingAwarded)
                {
                    _BiddingViewModel.StatusBidding = false;
                }
                else
                {
                    _BiddingViewModel.StatusBidding = true;
                }
                _BiddingViewModel.BiddingID = Id;
                // Domain carries only the privacy flag and a placeholder supplier with an empty
                // ID, which is enough for the partial view to branch on.
                _BiddingViewModel.Domain = new BiddingModel() { BiddingIsPrivate = oBidding.BiddingIsPrivate, Supplier = new Supplier<Guid>() { SupplierID = Guid.Empty } };

                if (_BiddingViewModel.Domain.BiddingIsPrivate) //Licitacion Privada
                {
                    GridResult<CompanySupplier<Guid>> oCompanySupplier;
                    // The first argument is Guid.Empty and the bidding Id is the second. The
                    // "Edit" mode string is the only difference from the public branch's query.
                    oCompanySupplier = await _companySupplierService.GetSupplierActiveByCategory(auditLog, Guid.Empty, Id, "Edit");
                    // Only the Supplier of each CompanySupplier row is kept. The projection is
                    // deferred and is enumerated when the view reads it.
                    _BiddingViewModel.ListSupplierByGroup = oCompanySupplier.Data.Select(supp => supp.Supplier);

                    _BiddingViewModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Portafolio, Vistas.RelacionProveedoresLicitacionPrivada);
                }
                else
                {
                    GridResult<CompanySupplier<Guid>> oCompanySupplier;
                    oCompanySupplier = await _companySupplierService.GetSupplierActiveByCategory(auditLog, Guid.Empty, Id, "Public");
                    _BiddingViewModel.ListSupplierByGroup = oCompanySupplier.Data.Select(supp => supp.Supplier);

                    // This asks for the same membership view as the private branch.
                    _BiddingViewModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Portafolio, Vistas.RelacionProveedoresLicitacionPrivada);
                }
                return PartialView(_BiddingViewModel);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                var error = ex.Message;
                // The nonstandard 505 code lets the client tell service faults apart from other
                // failures.
                return StatusCode(505, error);
            }
            catch (Exception ex)
            {
                var error = ex;
                return StatusCode(500, error);
            }

        }


        /// <summary>
        /// Builds the read-only tab. Identifier and BiddingID both receive the same Id.
        /// </summary>
        public async Task<IActionResult> GetTabBiddingRead(Guid Id)
        {
            try
            {
                BiddingViewModel _BiddingViewModel;
                _BiddingViewModel = new BiddingViewModel();

                _BiddingViewModel.Identifier = Id;
                _BiddingViewModel.BiddingID = Id;

                //Verificar si existe prouctos con lock
                Bidding<Guid> oBidding = await _serviceBidding.Get(auditLog, Id);

                _BiddingViewModel.BiddingCode = oBidding.BiddingCode;

                GridResult<Concurrence<Guid>> oConcurrenceList = await _ConcurrenceService.GetByCode(auditLog, oBidding.BiddingCode);

                // Any concurrence record found under the bidding code marks the bidding as having
                // locked products. For example, 3 records set HasLockProducts to true, while 0
                // records leave it at its default.
                if (oConcurrenceList.Data.Count() != 0)
                {
                    _BiddingViewModel.HasLockProducts = true;
                }

                // Two permission sets are loaded. One covers the general-data view of the
                // Portafolio module and the other covers the Parametros view of the
                // LicitacionPrivada module.
                _BiddingViewModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Portafolio, Vistas.DatosGeneralesLicitacion);
                _BiddingViewModel.MemberShipAux = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.LicitacionPrivada, Vistas.Parametros);

                return PartialView(_BiddingViewModel);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                var error = ex.Message;
                return StatusCode(505, error);
            }
            catch (Exception ex)
            {
                var error = ex;
                return StatusCode(500, error);
            }

        }


        ////Se actualiza el CheckAwardAuto
        public async Task AwardAutomatic(Guid BiddingID, Guid BiddingProductID)
        {
            // The audit values must be set before the service call so the award process is logged
            // as a Create of BiddingWinner by the current user's email. This action has no
            // try/catch, so service exceptions reach the caller unhandled.
            auditLog.SetValues(auditLog, Entity.Bidding, Galsavel.Milefen.Core.Audit.Action.Create, Fact.BiddingWinner, User.GetADUserEmail());
            await _BiddingOfferSupplier.AwardAutomaticProcess(auditLog, BiddingID, BiddingProductID);
        }



        /// <summary>
        /// Builds the header of the offer reader for one product line of a bidding. The offers are
        /// looked up by ProductID, BiddingID and BiddingProductID.
        /// </summary>
        public async Task<IActionResult> GetProductHederReaderBidding(Guid Id, Guid ProductID, Guid BiddingID, Guid BiddingProductID)
        {
            try
            {
                BiddingOfferSupplierViewModel _BiddingOfferSupplierViewModel;
                _BiddingOfferSupplierViewModel = new BiddingOfferSupplierViewModel();

                //Consulta prouducto
                GridResult<BiddinOfferSupplier<Guid>> oProduct = await _BiddingOfferSupplier.GetOfferSupplierByProductIDAndBiddingID(auditLog, ProductID, BiddingID, BiddingProductID);
                
                _BiddingOfferSupplierViewModel.BiddingProductID = BiddingProductID;
                // All header fields come from the first offer row, so ProductID is taken from the
                // data rather than from the parameter. With no rows, First() throws
                // InvalidOperationException and the action returns 500.
                _BiddingOfferSupplierViewModel.ProductID = oProduct.Data.First().Product.ProductID;
                _BiddingOfferSupplierViewModel.ProductCode = oProduct.Data.First().Product.ExtCode;
                _BiddingOfferSupplierViewModel.ProductName = oProduct.Data.First().Product.Description;
                _BiddingOfferSupplierViewModel.ClassCode = oProduct.Data.First().Product.Classification.ExtCode;
                _BiddingOfferSupplierViewModel.ClassName = oProduct.Data.First().Product.Classification.Description;
                // BiddingID and BiddingProductID are echoed from the request so the view can post
                // back against the same bidding line.
                _BiddingOfferSupplierViewModel.BiddingID = BiddingID;

                //Members
                _BiddingOfferSupplierViewModel.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Adjudicacion, Vistas.LectorDeOfertaCabecera);


                return PartialView(_BiddingOfferSupplierViewModel);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                var error = ex.Message;
                return StatusCode(505, error);
            }
            catch (Exception ex)
            {
                var error = ex;
                return StatusCode(500, error);
            }

        }
    }
}
