/*
 * Turns an uploaded Excel sheet into a list of purchase order products for a purchase order
 * controller whose services all arrive through the constructor. The constructor also builds an
 * audit log entry tied to the company identifier from the Azure AD options. GetDataFromFile reads
 * the first worksheet, maps each filled row to a product with its contract and price, and stamps
 * every item with a token that must already be in the session. The list is then written to the
 * session as JSON, except when the sheet has the wrong number of columns.
 */
#region "Inclusions"
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WebSite.Models;
using WebSite.Models.Extender;
using ExcelDataReader;
using Core = Galsavel.Milefen.Core;
#endregion

namespace WebSite.Controllers.PurchaseOrder
{
    public partial class PurchaseOrderSystemController : BaseController
    {
        /// <summary>
        /// Injected services held for the controller's lifetime; _PurchaseOrderStatusService and
        /// _PurchaseOrderStatus are both typed IPurchaseOrderStatusService and receive separate
        /// constructor arguments.
        /// </summary>
        private IPurchaseOrderService _service { get; set; }
        private IPurchaseOrderProductService _serviceproduct { get; set; }
        private IBiddingService _serviceBidding { get; set; }
        private IPurchaseOrderStatusService _PurchaseOrderStatusService { get; set; }
        private IContractStatusService _ContractStatusService { get; set; }
        private IContractProductService _servicecontractproduct { get; set; }
        private IPurchaseOrderStatusService _PurchaseOrderStatus { get; set; }
        private ISupplierService _SupplierService { get; set; }
        private IContractService _ContractService { get; set; }
        private IFeatureConfigurationCompanyService _ConfigurationTableService { get; set; }
        private IProductService _ProductService { get; set; }
        private IDomainObjectRoleService _serviceMemberShip { get; set; }
        private ICompanyServices _CompanyService { get; set; }
        private IJoinContractService _ServiceJoinContract { get; set; }
        private GridInfraestructure _GridInfraestructure { get; set; }
        private AuditLog auditLog { get; set; }
        private IPurchaseOrderProductDetailService _purchaseOrderProductDetailService { get; set; }
        private AzureAdOptions azureAdOptions { get; set; }
        public PurchaseOrderSystemController(IPurchaseOrderService service, IPurchaseOrderProductService productservice,
            IBiddingService biddingservice, IPurchaseOrderStatusService purchaseorderstatusService, IContractStatusService purchaseorderStatusService,
            IContractProductService servicepurchaseorderproduct, IPurchaseOrderStatusService PurchaseOrderStatus, ISupplierService SupplierService,
            IContractService ContractService, IDomainObjectRoleService serviceMemberShip, IFeatureConfigurationCompanyService ConfigurationTableService,
            IProductService ProductService, ICompanyServices CompanyService, IJoinContractService ServiceJoinContract,
            IPurchaseOrderProductDetailService purchaseOrderProductDetailService, IOptions<AzureAdOptions> _AzureAdOptions)
        {
            this._service = service;
            this._serviceproduct = productservice;
            this._serviceBidding = biddingservice;
            this._PurchaseOrderStatusService = purchaseorderstatusService;
            // The contract status service comes from the parameter named
            // purchaseorderStatusService, so the name does not match the field.
            this._ContractStatusService = purchaseorderStatusService;
            this._servicecontractproduct = servicepurchaseorderproduct;
            this._PurchaseOrderStatus = PurchaseOrderStatus;
            this._SupplierService = SupplierService;
            this._ContractService = ContractService;
            this._ConfigurationTableService = ConfigurationTableService;
            this._serviceMemberShip = serviceMemberShip;
            this._ProductService = ProductService;
            this._CompanyService = CompanyService;
            this._ServiceJoinContract = ServiceJoinContract;
            // Created here with new rather than injected, so every controller instance gets its
            // own.
            this._GridInfraestructure = new GridInfraestructure();
            this._purchaseOrderProductDetailService = purchaseOrderProductDetailService;
            // The options value is read once at construction and kept for the controller's
            // lifetime.
            azureAdOptions = _AzureAdOptions.Value;
            // Guid.Parse throws if the configured CompanyID is missing or not a GUID, so the
            // controller cannot be built without a valid one.
            auditLog = new AuditLog()
            {
                CompanyID = Guid.Parse(azureAdOptions.CompanyID),
                App = App.Warehouse
            };
        }
        /// <summary>
        /// Returns an empty list for a null file, a name not ending in .xlsx, or a sheet without
        /// exactly seven columns.
        /// </summary>
        public List<PurchaseOrderProduct<Guid>> GetDataFromFile(IFormFile files)
        {
            List<PurchaseOrderProduct<Guid>> Products = new List<PurchaseOrderProduct<Guid>>();

            if (files != null)
            {
                // Spaces are removed and the name is lower-cased before the check, so "Order
                // List.XLSX" is accepted.
                if (files.FileName.Replace(" ", "").ToLower().EndsWith(".xlsx"))
                {
                    DataTable dt;
                    using (var reader = ExcelReaderFactory.CreateReader(files.OpenReadStream()))
                    {
                        // With UseHeaderRow the sheet's first row becomes the column names, so
                        // data starts on the second sheet row.
                        var conf = new ExcelDataSetConfiguration
                        {
                            ConfigureDataTable = _ => new ExcelDataTableConfiguration
                            {
                                UseHeaderRow = true
                            }
                        };
                        var dataSet = reader.AsDataSet(conf);
                        // Only the first worksheet is read; any other sheets are ignored.
                        dt = dataSet.Tables[0];
                    }
                    // This early return skips the session write below, so an earlier
                    // "PurchaseOrderProduct" value stays in the session.
                    if (dt.Columns.Count != 7)
                    {
                        return Products;
                    }
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Rows with an empty first column (SKU) are skipped, which drops trailing
                        // blank rows.
                        if (!string.IsNullOrEmpty(dt.Rows[i][dt.Columns[0].ColumnName].ToString()))
                        {
                            // Columns are read by position: 0 SKU, 1 name, 2 price, 3 quantity
                            // available, 4 quantity, 5 comment, 6 contract name. A row "A1, Pen,
                            // 2.50, 10, 4, urgent, C-7" gives quantity 4, available 10 and price
                            // 2.50. int.Parse and decimal.Parse throw on a blank or non-numeric
                            // cell, which aborts the whole import.
                            Products.Add(new PurchaseOrderProduct<Guid>
                            {
                                Product = new Core.Domain.Product.Product<Guid>
                                {
                                    ProductSKU = dt.Rows[i][dt.Columns[0].ColumnName].ToString(),
                                    ProductName = dt.Rows[i][dt.Columns[1].ColumnName].ToString()
                                },
                                PurchaseOrderProductQuantity = int.Parse(dt.Rows[i][dt.Columns[4].ColumnName].ToString()),
                                PurchaseOrderProductComment = dt.Rows[i][dt.Columns[5].ColumnName].ToString(),
                                PurchaseOrderProductQuantityAvailable = int.Parse(dt.Rows[i][dt.Columns[3].ColumnName].ToString()),
                                ContractProduct = new Core.Domain.Contract.ContractProduct<Guid>
                                {
                                    Contract = new Core.Domain.Contract.Contract<Guid>
                                    {
                                        ContractName = dt.Rows[i][dt.Columns[6].ColumnName].ToString()
                                    },
                                    BiddingOfferSupplier = new Core.Domain.Bidding.BiddinOfferSupplier<Guid>
                                    {
                                        ProductSupplierProduct = new Core.Domain.Product.ProductSupplierProduct<Guid>
                                        {
                                            Price = decimal.Parse(dt.Rows[i][dt.Columns[2].ColumnName].ToString())
                                        }
                                    }
                                },
                                Identifier = Guid.Parse(HttpContext.Session.GetString("TokenCreateXLS").ToString())
                            });
                        }
                    }
                }

            }
            // Runs for a null file and for non-.xlsx names too, in which case the stored value is
            // an empty JSON array.
            HttpContext.Session.SetString("PurchaseOrderProduct", JsonConvert.SerializeObject(Products));
            return Products;
        }
    }
}
