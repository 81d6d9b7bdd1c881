/*
 * Controller actions for the bidding negotiation screens. Most of them build a BiddingViewModel,
 * attach the user's membership information for a specific view and return it as a partial view.
 * Other actions return the company's logistic operator flag, or the bidding start date and today's
 * date taken from stored JSON work data. One action deletes a single product from the current
 * user's work data. Service faults become status 505 with only the message, and other exceptions
 * become 500.
 */
using ClosedXML.Excel;
using DevExpress.AspNetCore;
using DevExpress.XtraReports.UI;
using ExcelDataReader;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Mvc;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using WebSite;
using WebSite.Models;
using WebSite.Models.Extender;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {

        public async Task<IActionResult> _Negotiation()
        {
            try
            {
                var model = new BiddingViewModel();
                // Suppliers are looked up with the current user's AD identifier, Guid.Empty and
                // the "BiddingCategory" key. Each entry in Data is projected to its Supplier, so
                // the model holds supplier objects only.
                var SupplierByGroup = await _companySupplierService.GetSupplierActiveByCategory(auditLog, User.GetADIdentifier(), Guid.Empty,"BiddingCategory");
                model.ListSupplierByGroup = SupplierByGroup.Data.Select(supp => supp.Supplier);
                model.NameModel = "SupplierID";

                // Membership information is keyed by the user's AD role, the Adquisitions module
                // and the Bidding view. Each partial-view action here does the same lookup with
                // its own view constant.
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Adquisitions, Vistas.Bidding);

                return PartialView(model);
            }
            catch (FaultException<ExceptionDetail> ex)
            {
                // A service fault yields status 505 with just its message. Any other exception
                // yields 500 with the exception object itself.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }

        public async Task<IActionResult> _BiddingBasesConfiguration(Guid Id)
        {
            try
            {

                var model = new BiddingViewModel();

                // Identifier and BiddingID both receive the same route Id.
                model.Identifier = Id;
                model.BiddingID = Id;
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Adquisitions, Vistas.BiddingBasesConfiguration);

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

        public async Task<IActionResult> GetCompanyLogisticOperator()
        {
            // This action has no try block, so an exception from the service or a null company or
            // CompanyType is not turned into a status code here.
            var company = await _CompanyService.GetFirst(auditLog);
            var isLogisticOperator = company.CompanyType.CompanyTypeLogisticOperator;

            return Ok(isLogisticOperator);
        }

        public async Task<IActionResult> GetDateBidding(Guid ID)
        {
            try
            {
                // Work data is queried for the current user with Guid.Empty and the "Bidding" key.
                // An empty result raises an ApplicationException, which the catch below returns as
                // 505 with its message.
                var dataBidding = await _BiddingWorkDataService.GetListByOtherValues(auditLog, User.GetADIdentifier(), Guid.Empty, "Bidding");
                if (dataBidding.Data.Count() < 1)
                {
                    throw new ApplicationException("No hay registros en Información");
                }
                var model = new Bidding<Guid>();
                // Only the first record's BiddingWorkDataValue is parsed as a JSON Bidding. If
                // BiddingStartDate has no value, reading .Value throws, and that also ends in the
                // 505 response.
                model = JsonConvert.DeserializeObject<Galsavel.Milefen.Core.Domain.Bidding.Bidding<Guid>>(dataBidding.Data.FirstOrDefault().BiddingWorkDataValue);

                // Both dates are formatted with ToShortDateString, so their format follows the
                // current culture. Only the Domain object is serialized as the JSON result.
                var modelData = new BiddingViewModel()
                {
                    Domain = new BiddingModel() { fecha_inicio = model.BiddingStartDate.Value.ToShortDateString(), fecha_actual = DateTime.Today.ToShortDateString() }
                };

                return Json(modelData.Domain);
            }
            catch (Exception ex)
            {
                return StatusCode(505, ex.Message);
            }
        }


        public async Task<IActionResult> _BiddingOperationCenterSupplier(Guid Id)
        {
            try
            {
                var model = new BiddingViewModel();

                model.Identifier = Id;
                model.BiddingID = Id;
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Adquisitions, Vistas.BiddingOperationCenterSupplier);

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

        public async Task<IActionResult> _GenerateDocsToBidding(Guid Id)
        {
            try
            {
                var model = new BiddingViewModel();
                var entity = await _serviceBidding.Get(auditLog, Id);

               
                // StatusBidding takes the BiddingStatusLock flag of the loaded bidding's status. A
                // null BiddingStatus would throw and end in the 500 branch.
                model.StatusBidding = entity.BiddingStatus.BiddingStatusLock;
                

                model.Identifier = Id;
                model.BiddingID = Id;
                model.MemberShip = await _serviceMemberShip.GetInformation(auditLog, User.GetADUserRole(), Modulos.Adquisitions, Vistas.GenerateDocsToBidding);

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

        public async Task<IActionResult> DeleteBiddingWorkDataIndividualProduct(BiddingProductViewModel model)
        {
            var biddingProduct = new BiddingProduct<Guid>();
            biddingProduct.Product = new Product<Guid>();
            biddingProduct.Product.ProductSKU = model.ProductSKU;
            // The SKU and the user's AD identifier are the only values set on the object passed to
            // the delete call.
            biddingProduct.Identifier = User.GetADIdentifier();

            // The audit log is stamped as a Delete of Information on the Bidding entity with the
            // user's email before the call. Failures are not caught here, and any completed call
            // returns "OK".
            auditLog.SetValues(auditLog, Entity.Bidding, Galsavel.Milefen.Core.Audit.Action.Delete, Fact.Information, User.GetADUserEmail());
            await _BiddingWorkDataService.DeleteBiddingWorkDataIndividualProduct(auditLog, biddingProduct);

            return Json("OK");
        }
    }
}
