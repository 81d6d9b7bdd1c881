/*
 * Serves the bidding form and its sub-tab, records the form's work-data token, adds single
 * products to a bidding, and checks an uploaded spreadsheet before a product quality update.
 * _ReadBidding must run first in a session: it stores the bidding ID and a fresh token in session,
 * and later requests read them back. _SubmitBiddingWorkData records that token, and
 * _InsertBiddingProduct takes its bidding ID from session rather than from the posted form. The
 * read and insert actions return 505 with the message for WCF faults and 500 with the exception
 * for anything else.
 */
#region Directives
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Transactions;
using WebSite.Models.Extender;
using Microsoft.AspNetCore.Mvc;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Infrastructure;
using Microsoft.Extensions.Configuration;
using DevExpress.XtraReports.UI;
using Galsavel.Milefen.Core.Data;
using ExcelDataReader;
using Galsavel.Milefen.Core.Domain.Membership;
using Microsoft.Extensions.Primitives;
using Microsoft.Extensions.Localization;
using Galsavel.Milefen.Core.Domain.Contract;
#endregion

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        #region Form BiddingSystem
        /// <summary>
        /// Builds the view model for the bidding form and resets this session's state for it. Each
        /// call stores the JSON form of an empty string under "Productss", the given ID under
        /// "BiddingID" and a newly generated GUID under "Token". Reloading the form therefore
        /// always issues a new token.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> _ReadBidding(Guid Id)
        {
            try
            {
                Microsoft.AspNetCore.Http.SessionExtensions.SetString(HttpContext.Session, "Productss", JsonConvert.SerializeObject(string.Empty));
                Microsoft.AspNetCore.Http.SessionExtensions.SetString(HttpContext.Session, "BiddingID", Id.ToString());
                Microsoft.AspNetCore.Http.SessionExtensions.SetString(HttpContext.Session, "Token", Guid.NewGuid().ToString());
                BiddingViewModel bidding = new BiddingViewModel();
                bidding.Identifier = Id;
                bidding.BiddingID = Id;

                // An empty BiddingID on the returned domain marks a bidding that does not exist
                // yet, and later branches test for it.
                Bidding<Guid> domain = await _serviceBidding.Get(auditLog, Id);
                Company<Guid> Company = await this._CompanyService.GetFirst(auditLog);

                // Only the first row of the "ConsecutivoAutomaticoSolicitudDeCompra" setting is
                // read. A value of exactly "1" turns auto_code on, and any other value leaves it
                // false.
                GridResult<FeatureConfigurationCompany<Guid>> ConfigurationTable = await this._ConfigurationTableService.GetListByOtherValues(auditLog, Guid.Empty, Guid.Empty, "ConsecutivoAutomaticoSolicitudDeCompra", null);

                GridResult<Contract<Guid>> contracts = await this._ContractService.GetListByOtherValues(auditLog, Id, Guid.Empty, "ContractsByBidding", null);
                // HasContracts is set only when at least one contract is linked to this bidding;
                // otherwise it keeps the view model's default.
                if (contracts.Data.Count() > 0)
                {
                    bidding.HasContracts = true;
                }

                bool auto_code = false;
                if (ConfigurationTable.Data.FirstOrDefault().FeatureConfigurationCompanyValue.Equals("1"))
                {
                    auto_code = true;
                }

                bidding.auto_code = auto_code;

                if (Company.CompanyType.CompanyTypeLogisticOperator == true)
                {
                    bidding.CompanyType = true;
                }
                else
                {
                    bidding.CompanyType = false;
                }

                // The status can be edited only for an existing bidding whose status is not
                // locked. For an editable one, the current status is appended to its own option
                // list so the list offers the current value alongside the alternatives. This
                // changes the domain object's list in place.
                if (domain.BiddingID == Guid.Empty || domain.BiddingStatus.BiddingStatusLock)
                {
                    bidding.StatusBidding = false;
                }
                else
                {
                    domain.BiddingStatus.BiddingStatusOption.Add(new BiddingStatus<Guid>()
                    {
                        BiddingStatusID = domain.BiddingStatus.BiddingStatusID,
                        BiddingStatusName = domain.BiddingStatus.BiddingStatusName
                    });

                    bidding.lstbiddingstatus = domain.BiddingStatus.BiddingStatusOption;
                    bidding.StatusBidding = true;
                }

                // GetValueOrDefault turns a missing start or end date into default(DateTime)
                // instead of throwing.
                bidding.Domain = new BiddingModel()
                {
                    BiddingID = domain.BiddingID,
                    BiddingName = domain.BiddingName,
                    BiddingCode = domain.BiddingCode,
                    BiddingIsPrivate = domain.BiddingIsPrivate,
                    BiddingHasEndPrice = domain.BiddingHasEndPrice,
                    BiddingComment = domain.BiddingComment,
                    BiddingItemsQuantity = domain.BiddingItemsQuantity,
                    BiddingStartDate = domain.BiddingStartDate.GetValueOrDefault(),
                    BiddingEndDate = domain.BiddingEndDate.GetValueOrDefault(),
                    BiddingStatus = domain.BiddingStatus,
                    Currency = domain.Currency,
                    PaymentMethod = domain.PaymentMethod,
                    PurchaseMethod = domain.PurchaseMethod,
                    BiddingCreationDate = domain.BiddingCreationDate,
                    BiddingCreationUser = domain.BiddingCreationUser,
                };

                // For a new bidding every lookup ID is set to Guid.Empty, so no related object is
                // dereferenced. BiddingTypeID is assigned only in this branch; for an existing
                // bidding it keeps whatever the view model held.
                if (domain.BiddingID == Guid.Empty)
                {
                    bidding.BiddingStatusID = Guid.Empty;
                    bidding.CurrencyID = Guid.Empty;
                    bidding.PaymentMethodID = Guid.Empty;
                    bidding.BiddingTypeID = Guid.Empty;
                    bidding.PurchaseMethodID = Guid.Empty;
                }
                else
                {
                    bidding.BiddingStatusID = domain.BiddingStatus.BiddingStatusID;
                    bidding.CurrencyID = domain.Currency.CurrencyID;
                    bidding.PaymentMethodID = domain.PaymentMethod.PaymentMethodID;
                    bidding.PurchaseMethodID = domain.PurchaseMethod.PurchaseMethodID;
                }

                // Three permission sets are fetched for the user's role in the bidding module, one
                // each for the tabs, the add-bidding view and the sub-tab.
                bidding.MemberShip = await this._serviceMemberShip.GetInformation(
                    auditLog, User.GetADUserRole(), Modulos.Licitaciones, Vistas.Tabs, null);

                bidding.MemberShipAddBidding = await this._serviceMemberShip.GetInformation(
                    auditLog, User.GetADUserRole(), Modulos.Licitaciones, Vistas.AgregarLicitación, null);

                bidding.MemberShipAux = await this._serviceMemberShip.GetInformation(
                    auditLog, User.GetADUserRole(), Modulos.Licitaciones, Vistas.SubTabLicit, null);

                return PartialView(bidding);

            }
            catch (FaultException<System.ServiceModel.ExceptionDetail> ie)
            {
                // A WCF fault is returned as status 505 with only the fault message.
                return StatusCode(505, ie.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        /// <summary>
        /// A lighter sibling of _ReadBidding: it sets only the identifier, the visibility flag and
        /// the sub-tab permissions, and it leaves session untouched.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> _ReadSubTab(Guid Id, bool Visible)
        {
            try
            {
                BiddingViewModel bidding = new BiddingViewModel();
                bidding.Identifier = Id;
                bidding.SubTabVisible = Visible;
                bidding.MemberShip = await this._serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(),
                    Modulos.Licitaciones, Vistas.SubTabLicit, null);

                return PartialView(bidding);
            }
            catch (FaultException<System.ServiceModel.ExceptionDetail> ie)
            {
                return StatusCode(505, ie.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        #endregion

        #region Submit changes
        /// <summary>
        /// Stores the session token from _ReadBidding as a "BiddingProduct" work-data entry for the
        /// current user. There is no try block, so any failure propagates to the caller. The added
        /// entity is not used, and success always returns Ok.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> _SubmitBiddingWorkData()
        {
            BiddingWorkData<Guid> data = new BiddingWorkData<Guid>()
            {
                BiddingWorkDataEntity = "BiddingProduct",
                BiddingWorkDataUserID = User.GetADIdentifier(),
                BiddingWorkDataValue = HttpContext.Session.GetString("Token").ToString()
            };

            // The audit log is filled before the service call so the add is recorded against the
            // user's email.
            auditLog.SetValues(auditLog,
                Entity.SystemConfigBiddingWorkData, 0, 0,
                User.GetADUserEmail());

            BiddingWorkData<Guid> Bidding = await this._BiddingWorkDataService.Add(auditLog, data);
            return Ok();
        }

        #endregion

        #region Product
        [HttpPost]
        public async Task<IActionResult> _InsertBiddingProduct(BiddingProductViewModel model)
        {
            BiddingProduct<Guid> item = new BiddingProduct<Guid>();

            // The bidding comes from the session ID set by _ReadBidding, not from the form. The
            // product therefore attaches to the bidding last opened in this session. This runs
            // before the try block, so a missing or malformed session value is not mapped to 500
            // or 505.
            model.Domain.Bidding = new Bidding<Guid>
            {
                BiddingID = Guid.Parse(HttpContext.Session.GetString("BiddingID").ToString())
            };

            model.Domain.Product = new Product<Guid>
            {
                ProductID = model.ProductID,
                ProductSKU = model.ProductSKU,
                ProductName = model.ProductName
            };

            item.Bidding = new Bidding<Guid>();
            item.Product = new Product<Guid>();
            // A new BiddingProductID is generated for every insert, so posting the same product
            // twice creates two entries.
            item.BiddingProductID = Guid.NewGuid();
            item.Bidding = model.Domain.Bidding;
            item.Product = model.Domain.Product;
            item.BiddingProductQuantity = model.Domain.BiddingProductQuantity;
            item.BiddingProductComment = model.Domain.BiddingProductComment;
            item.BiddingProductDeliveryDate = model.Domain.BiddingProductDeliveryDate;
            item.ManufacturerID = model.Domain.ManufacturerID;
            item.ManufacturerRequired = model.Domain.ManufacturerRequired;
            // The entry is stamped with the caller's directory identifier.
            item.Identifier = User.GetADIdentifier();
            try
            {
                auditLog.SetValues(auditLog,
                    Entity.SystemConfigBiddingWorkData, 0, 0,
                    User.GetADUserEmail());

                await this._BiddingWorkDataService.InsertBiddingWorkDataIndividualProduct(auditLog, item);

                // Echoes the posted model with Domain.Bidding and Domain.Product filled in. The
                // generated BiddingProductID is not included.
                return Json(model);
            }
            catch (FaultException<System.ServiceModel.ExceptionDetail> ie)
            {
                return StatusCode(505, ie.Message);
            }
            catch (Exception ex)
            {
                // Unlike the fault branch, other failures return status 500 with the exception
                // object itself as the body.
                return StatusCode(500, ex);

            }
        }

        #endregion

        /// <summary>
        /// Checks an uploaded sheet against the current bidding before running the quality update.
        /// When FirstValidateFile reports the file invalid, nothing is imported but Ok is still
        /// returned. A valid sheet needs at least seven columns, and the first row's seventh column
        /// (index 6) must hold this bidding's ID.
        /// </summary>
        public async Task<IActionResult> ProcessExcelBidding(IFormFile files, Guid BiddingID)
        {
            try
            {
                Tuple<bool, DataTable> Result = generalFunctions.FirstValidateFile(files, 0);

                if (Result.Item1)
                {
                    if (Result.Item2.Columns.Count < 7)
                    {
                        throw new ApplicationException("La plantilla no corresponde con la de actualizar la calidad de producto");
                    }

                    //Valida que la hoja a importar se la hoja correcta
                    string Id = Result.Item2.Rows[0][Result.Item2.Columns[6].ColumnName].ToString();

                    // Guid.Parse throws if that cell is not a GUID, and reading row 0 throws on an
                    // empty sheet. Both land in the catch below.
                    if (BiddingID.Equals(Guid.Parse(Id)))
                    {
                        // The quality update returns nothing, so the caller only gets Ok.
                        await ExecuteProductQualityUpdate(files, BiddingID);
                    }
                    else
                    {
                        throw new ApplicationException("El archivo no corresponde con la licitación actual");
                    }
                }

                return Ok();
            }
            catch (Exception ex)
            {
                // Every failure here, including the two template-mismatch messages, is returned as
                // 505 with the exception message as the body.
                return StatusCode(505, ex.Message);
            }
        }
    }
}
