/*
 * Serves the tender views of the bidding controller, and its methods share the injected services,
 * the controller's auditLog and the HTTP session. _Bidding fills the audit log, then adds an empty
 * tender owned by the current directory user. _CardBidding builds a card partial from its
 * arguments and the role's permissions. _GestionBidding resets session entries, loads permissions
 * for several sub-views, and restores the user's saved tender draft from work data if there is
 * one. It also reads the company type and the auto-numbering setting, then stores the tender ID in
 * session under "BiddingID". WCF faults become status 505 with the fault message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Infrastructure;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Hosting;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using WebSite.Models.Extender;
using Galsavel.Milefen.Core.Data;
using Microsoft.AspNetCore.Http;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.UI.WebAdmin.Models;
using System.IO;
using OfficeOpenXml;
using System.ServiceModel;
using OfficeOpenXml.Style;
using System.Text;
using Newtonsoft.Json;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {

        #region Vistas
        #region Bidding
        /// <summary>
        /// Returns the view model it built as JSON, not the tender that the service returns in
        /// result.
        /// </summary>
        public async Task<IActionResult> _Bidding()
        {
            var _Bidding = new BiddingViewModel();
            // The new tender starts with an empty status ID and is owned by the current
            // directory user.
            _Bidding.Domain = new BiddingModel()
            {
                BiddingStatus = new BiddingStatus<Guid>() { BiddingStatusID = Guid.Empty },
                UserID = User.GetADIdentifier(),
            };
            try
            {
                // The audit log must hold the entity, the Create action, the transactional fact
                // and the user's email before Add, because Add receives this same log.
                this.auditLog.SetValues(this.auditLog, Entity.Bidding, Galsavel.Milefen.Core.Audit.Action.Create, Fact.Transactional, User.GetADUserEmail());

                Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid> result = await _serviceBidding.Add(this.auditLog, _Bidding.Domain);
                return this.Json(_Bidding);

            }
            catch (FaultException<ExceptionDetail> go)
            {
                // Any other exception is serialized into the JSON body with the default status
                // code.
                return StatusCode(505, go.Message);
            }
            catch (Exception e)
            {
                return this.Json(e);
            }
        }

        /// <summary>
        /// Builds the card partial from the private flag and tender ID it is given, plus the role's
        /// permissions for the FacturacionCompraLogistico view.
        /// </summary>
        public async Task<IActionResult> _CardBidding(bool IsPrivate, Guid Id)
        {
            try
            {
                var _Bidding = new BiddingViewModel();
                _Bidding.Domain = new BiddingModel();
                _Bidding.Domain.BiddingIsPrivate = IsPrivate;
                _Bidding.BiddingID = Id;
                _Bidding.MemberShip = await _serviceMemberShip.GetInformation(this.auditLog, User.GetADUserRole(), Modulos.Licitaciones, Vistas.FacturacionCompraLogistico);
                return PartialView(_Bidding);
            }
            catch (FaultException<ExceptionDetail> go)
            {
                return StatusCode(505, go.Message);
            }
            catch (Exception e)
            {
                // Non-fault exceptions here return status 500 with the exception object as the
                // body.
                return this.StatusCode(500, e);
            }
        }

        public async Task<IActionResult> _GestionBidding()
        {
            try
            {
                
                // JsonConvert turns string.Empty into the two-character text "\"\"", so
                // "Productss" is reset on every opening of the view.
                this.HttpContext.Session.SetString("Productss", JsonConvert.SerializeObject(string.Empty));
                var _Bidding = new BiddingViewModel();
                // A new random Token replaces any earlier one each time this view loads.
                this.HttpContext.Session.SetString("Token", Guid.NewGuid().ToString());
                // Each awaited call fetches the current role's permissions for one view of the
                // Licitaciones module, one call after another.
                _Bidding.MemberShip = await _serviceMemberShip.GetInformation(this.auditLog, User.GetADUserRole(), Modulos.Licitaciones, Vistas.RegistroOrdenCompra);
                _Bidding.MemberShipBCBidding = await _serviceMemberShip.GetInformation(this.auditLog, User.GetADUserRole(), Modulos.Licitaciones, Vistas.LicitacionesBC);
                _Bidding.MemberShipBCCustomer = await _serviceMemberShip.GetInformation(this.auditLog, User.GetADUserRole(), Modulos.Licitaciones, Vistas.ClienteBC);
                _Bidding.MemberShipBCCategory = await _serviceMemberShip.GetInformation(this.auditLog, User.GetADUserRole(), Modulos.Licitaciones, Vistas.CategoriaPriciiBC);
                _Bidding.MemberShipBCProducts = await _serviceMemberShip.GetInformation(this.auditLog, User.GetADUserRole(), Modulos.Licitaciones, Vistas.ProductosBC);
                _Bidding.MemberShipBCSupplier = await _serviceMemberShip.GetInformation(this.auditLog, User.GetADUserRole(), Modulos.Licitaciones, Vistas.ProviderBC);
                _Bidding.MemberShipBCPodiumCriteria = await _serviceMemberShip.GetInformation(this.auditLog, User.GetADUserRole(), Modulos.Licitaciones, Vistas.CriteriosEvaluacionBC);
                // Reads the work data rows saved under the key "Bidding" for the current user,
                // with Guid.Empty as the second filter.
                var b = await _BiddingWorkDataService.GetListByOtherValues(this.auditLog, User.GetADIdentifier(), Guid.Empty, "Bidding");
                GridResult<BiddingWorkData<Guid>> _BiddingData = b;

                Galsavel.Milefen.Core.Domain.Company.Company<Guid> c = await _CompanyService.GetFirst(auditLog);

                GridResult<FeatureConfigurationCompany<Guid>> func = await _ConfigurationTableService.GetListByOtherValues(this.auditLog, Guid.Empty, Guid.Empty, "ConsecutivoAutomaticoSolicitudDeCompra");

                // Only the exact, case-sensitive value "1" of
                // ConsecutivoAutomaticoSolicitudDeCompra turns auto_code on; "0" or "True" leave
                // it false.
                bool auto_code = false;
                if (func.Data.FirstOrDefault().FeatureConfigurationCompanyValue.Equals("1"))
                {
                    auto_code = true;
                }
                _Bidding.auto_code = auto_code;

                // CompanyType is true only when the first company's type is a logistic operator.
                if(c.CompanyType.CompanyTypeLogisticOperator)
                {
                    _Bidding.CompanyType = true;
                }
                else
                {
                    _Bidding.CompanyType = false;
                }
                

                Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid> BiddingData = new Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>();

                // Each row is deserialized in turn, so BiddingData ends up as the last row's
                // tender. With no rows it stays a new instance whose BiddingID is Guid.Empty,
                // which leads to the new-draft branch.
                foreach (BiddingWorkData<Guid> s in _BiddingData.Data)
                {
                    BiddingData = JsonConvert.DeserializeObject<Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>>(s.BiddingWorkDataValue);
                }

                Guid a = BiddingData.BiddingID;

                // Copies the restored fields one by one into the view model's domain object.
                _Bidding.Domain = new BiddingModel()
                {
                    BiddingID = a,
                    BiddingName = BiddingData.BiddingName,
                    BiddingCode = BiddingData.BiddingCode,
                    BiddingIsPrivate = BiddingData.BiddingIsPrivate,
                    BiddingHasEndPrice = BiddingData.BiddingHasEndPrice,
                    BiddingComment = BiddingData.BiddingComment,
                    BiddingItemsQuantity = BiddingData.BiddingItemsQuantity,
                    BiddingStartDate = BiddingData.BiddingStartDate,
                    BiddingEndDate = BiddingData.BiddingEndDate,
                    BiddingStatus = BiddingData.BiddingStatus,
                    Currency = BiddingData.Currency,
                    PaymentMethod = BiddingData.PaymentMethod,
                    PurchaseMethod = BiddingData.PurchaseMethod,
                    BiddingCreationDate = BiddingData.BiddingCreationDate,
                    BiddingCreationUser = BiddingData.BiddingCreationUser
                };

                // New draft: a fresh GUID is stored in session as "BiddingID", and the currency,
                // payment, type and purchase selections are set to Guid.Empty.
                if (BiddingData.BiddingID == Guid.Empty)
                {
                    this.HttpContext.Session.SetString("BiddingID", Guid.NewGuid().ToString());
                    a = Guid.Parse(this.HttpContext.Session.GetString("BiddingID").ToString());
                    _Bidding.CurrencyID = Guid.Empty;
                    _Bidding.PaymentMethodID = Guid.Empty;
                    _Bidding.BiddingTypeID = Guid.Empty;
                    _Bidding.PurchaseMethodID = Guid.Empty;
                    
                    return PartialView(_Bidding);

                }
                else
                {
                    // Existing draft: the session keeps the saved ID. The selected IDs are read
                    // from the nested Currency, PaymentMethod and PurchaseMethod objects, so if
                    // the saved JSON lacks one of them, the exception falls to the 500 handler.
                    this.HttpContext.Session.SetString("BiddingID", a.ToString());
                    _Bidding.BiddingID = a;
                    _Bidding.CurrencyID = BiddingData.Currency.CurrencyID;
                    _Bidding.PaymentMethodID = BiddingData.PaymentMethod.PaymentMethodID;
                    _Bidding.PurchaseMethodID = BiddingData.PurchaseMethod.PurchaseMethodID;
                    
                    return PartialView(_Bidding);

                }
            }
            catch (FaultException<ExceptionDetail> go)
            {
                return StatusCode(505, go.Message);
            }
            catch (Exception e)
            {

                return this.StatusCode(500, e);
            }
        }
        #endregion
        #endregion
    }
}
