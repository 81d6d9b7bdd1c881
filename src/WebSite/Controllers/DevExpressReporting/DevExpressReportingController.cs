/*
 * Serves report pages for a purchase order and for a contract. Each action starts two service
 * lookups at once, both tagged with a shared audit log, and waits for both to finish. It then
 * passes the header record and its product rows to the reporting service and returns a partial
 * view that carries the company ID. Service faults become status 505 with their message, and any
 * other exception becomes status 500. Two helpers build a filled ObjectDataSource over a given
 * object and member and register it in a dictionary by name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq.Expressions;
using WebSite.Models;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using System.ServiceModel;
using WebSite.Models.Extender;
using Galsavel.Milefen.UI.Services.Contracts;
using DevExpress.XtraReports.UI;
using DevExpress.DataAccess.ObjectBinding;
using Microsoft.Extensions.Caching.Memory;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Company;

using AppResources = Galsavel.Milefen.UI.WebAdmin;
using Core = Galsavel.Milefen.Core;

namespace WebSite.Controllers.DevExpressReporting
{
    /// <summary>
    /// DevExpress Report Controller
    /// </summary>
    public class DevExpressReportingController : BaseController
    {
        /// <summary>
        /// Receives the header record and the product rows loaded by each action before the partial
        /// view is returned.
        /// </summary>
        private IDevExpressReportingService _service;
        private IPurchaseOrderProductDetailService _purchaseOrderProductDetailService;
        private IPurchaseOrderService _servicePurchaseOrder;
        private IPurchaseOrderProductService _servicePurchaseOrderProduct;
        private GridInfraestructure _GridInfraestructure;
        private IContractService _serviceContract;
        private IContractProductService _serviceContractProduct;
        /// <summary>
        /// Built once per controller instance in the constructor and passed to every service call,
        /// tagging each call with the configured company and the Reports app.
        /// </summary>
        private Core.Audit.AuditLog auditLog;
        private AzureAdOptions azureAdOptions;
        /// <summary>
        /// DevExpress report controller
        /// </summary>
        /// <param name="servicePurchaseOrder"></param>
        /// <param name="purchaseOrderProductDetailService"></param>
        /// <param name="servicePurchaseOrderProduct"></param>
        /// <param name="service"></param>
        /// <param name="ContractService"></param>
        /// <param name="contractProductService"></param>
        /// <param name="_AzureAdOptions"></param>
        public DevExpressReportingController(IPurchaseOrderService servicePurchaseOrder, IPurchaseOrderProductDetailService purchaseOrderProductDetailService, IPurchaseOrderProductService servicePurchaseOrderProduct, IDevExpressReportingService service, IContractService ContractService, IContractProductService contractProductService, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            _service = service;
            _servicePurchaseOrder = servicePurchaseOrder;
            _servicePurchaseOrderProduct = servicePurchaseOrderProduct;
            _purchaseOrderProductDetailService = purchaseOrderProductDetailService;
            _serviceContract = ContractService;
            _serviceContractProduct = contractProductService;
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws a FormatException when the configured CompanyID is not a valid
            // GUID, so the controller cannot be constructed with a malformed setting.
            auditLog = new Core.Audit.AuditLog() { CompanyID = Guid.Parse(azureAdOptions.CompanyID), App = Core.Audit.App.Reports };
        }
        /// <summary>
        /// PurchaseOrder
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public async Task<IActionResult> PurchaseOrder(Guid Id)
        {
            PurchaseOrderViewModel model = new PurchaseOrderViewModel();

            try
            {
                List<Task> taskList = new List<Task>();

                // Both lookups are started before either is awaited, so the order header and its
                // parent product rows load at the same time.
                Task<Core.Domain.PurchaseOrder.PurchaseOrder<Guid>> taskPurchaseOrder = _servicePurchaseOrder.Get(auditLog,Id);
                taskList.Add(taskPurchaseOrder);

                Task<Core.Infrastructure.GridResult<Core.Domain.PurchaseOrder.PurchaseOrderProduct<Guid>>> taskPO = _servicePurchaseOrderProduct.GetListParent(auditLog, Id);
                taskList.Add(taskPO);

                // WhenAll finishes only after both tasks end. If either task faults, the await
                // rethrows and a catch block below handles it, so Result is read only when both
                // succeeded.
                Task taskPurchaseOrders = Task.WhenAll(taskList);
                await taskPurchaseOrders;

                if (taskPurchaseOrders.IsCompleted)
                {
                    _service.PurchaseOrder(taskPurchaseOrder.Result);
                    // Only the Data member of the grid result is passed to the reporting service.
                    _service.PurchaseOrderProduct(taskPO.Result.Data);
                }

                // The company ID is parsed again from the options, the same setting the audit log
                // was built from.
                model.CompanyID = Guid.Parse(azureAdOptions.CompanyID);

                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<ExceptionDetail> ex)
            {
                // Service faults carrying ExceptionDetail return status 505 with only their
                // message. This catch must stay before the general Exception handler, which would
                // otherwise take them.
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                // Any other failure returns 500 with the exception object as the body.
                return StatusCode(500, ex);
            }
        }
        /// <summary>
        /// Contract
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="SupplierID"></param>
        /// <returns>Report</returns>
        [HttpGet("[controller]/[action]/{Id}/{SupplierID}")]
        public async Task<IActionResult> Contract(Guid Id, Guid SupplierID)
        {
            ContractViewModel model = new ContractViewModel();

            try
            {
                List<Task> taskList = new List<Task>();
                
                // Same two-task pattern as PurchaseOrder: the contract header and its product rows
                // are requested concurrently with the shared audit log.
                Task<Core.Domain.Contract.Contract<Guid>> taskContract = _serviceContract.Get(auditLog, Id);
                taskList.Add(taskContract);

                // The product query gets both the SupplierID and the contract Id taken from the
                // route template above.
                Task<Core.Infrastructure.GridResult<Core.Domain.Contract.ContractProduct<Guid>>> taskContractProduct = _serviceContractProduct.GetListByOtherValues(auditLog, SupplierID, Id);
                taskList.Add(taskContractProduct);

                Task taskContracts = Task.WhenAll(taskList);
                await taskContracts;

                if (taskContracts.IsCompleted)
                {
                    _service.Contract(taskContract.Result);
                    _service.ContractProduct(taskContractProduct.Result.Data);
                }
                
                // As in PurchaseOrder, the view model carries only the company ID set here.
                model.CompanyID = Guid.Parse(azureAdOptions.CompanyID);
                
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception ex)
            {
                return StatusCode(500, ex);
            }
        }
        /// <summary>
        /// Wraps the given object in an ObjectDataSource bound to the named member and calls Fill
        /// before returning it. The name is "MyObjectfor" plus the member, so member "Items" gives
        /// "MyObjectforItems".
        /// </summary>
        private ObjectDataSource CreateObjectDataSource(object MyService, string DataMember)
        {
            ObjectDataSource objectDataSource = new ObjectDataSource();
            objectDataSource.DataSource = MyService;
            objectDataSource.Name = "MyObjectfor" + DataMember;
            objectDataSource.DataMember = DataMember;
            objectDataSource.Fill();
            return (objectDataSource);
        }
        /// <summary>
        /// Dictionary.Add throws an ArgumentException on a duplicate DataSourceName, so each name
        /// can be registered only once per dictionary.
        /// </summary>
        private void AddDataSource(ObjectDataSource objectDataSource, string DataSourceName, Dictionary<string, object> MyDictionary)
        {
            MyDictionary.Add(DataSourceName, objectDataSource);
        }  
    }
}
