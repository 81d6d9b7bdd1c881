/*
 * Serves Kendo grid reads for the bidding screens as JSON. Category, customer and podium-criteria
 * reads come from a per-user work-data store: the service is asked for the row matching the
 * caller's AD identifier and a type name, the row's value is deserialized from a JSON list, and
 * Kendo pages and filters that list in memory. The other reads pass grid options, built from the
 * request plus a list of include names, to a domain service. Their Data and Total are returned as
 * the service gave them. Every service call also receives the shared auditLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;

namespace WebSite.Controllers.Bidding
{
    public partial class BiddingSystemController : BaseController
    {
        #region Bidding Category



        /// <summary>
        /// Obtiener JSON para categorias en la licitacion
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<IActionResult> BiddingCategories_Read([DataSourceRequest] DataSourceRequest request)
        {
            // Starts empty so that, when no work-data row comes back, the grid receives an empty
            // result.
            List<BiddingCategory<Guid>> biddingCategories = new List<BiddingCategory<Guid>>();

            // Obtener categorias de la Licitacion
            GridResult<BiddingWorkData<Guid>> result = await this._BiddingWorkDataService.GetListByOtherValues(auditLog,
                this.User.GetADIdentifier(), Guid.Empty, "BiddingCategory", null);

            // Each row replaces the list instead of adding to it, so with several rows only the
            // last row's JSON reaches the grid.
            foreach (var item in result.Data)
            {
                biddingCategories = JsonConvert.DeserializeObject<List<BiddingCategory<Guid>>>(item.BiddingWorkDataValue);
            }

            // ToDataSourceResult applies the request's paging, sorting and filtering to the whole
            // deserialized list here in the controller.
            return Json(biddingCategories.ToDataSourceResult(request));
        }


        /// <summary>
        /// Obtiener Kendo JSON para Bidding Category
        /// </summary>
        /// <param name="request"></param>
        /// <param name="BiddingID"></param>
        /// <returns></returns>
        public async Task<IActionResult> BiddingCategories_ReadByBidding([DataSourceRequest] DataSourceRequest request, Guid BiddingID)
        {
            // Include names are handed to CreateOptionsFromRequest together with the request.
            List<string> includes = new List<string> { "CategoryName" };

            // The options built from the request go to the service, so no in-memory
            // ToDataSourceResult is applied; Data and Total are copied as returned.
            var result = await this._BiddingCategoryService.GetListByIdOptionTwo(auditLog, BiddingID,
                 this._GridInfraestructure.CreateOptionsFromRequest(request, includes));

            // Total comes from the service rather than from the page's item count, so the grid
            // pager can span all matching rows.
            var lidtaCate = new DataSourceResult()
            {
                Data = result.Data,
                Total = result.Total
            };

            return Json(lidtaCate);
        }



        /// <summary>
        /// Obtener Productos que pueden ser asignados para la licitacion basado en la categoria
        /// </summary>
        /// <param name="request"></param>
        /// <param name="BiddingID"></param>
        /// <returns></returns>
        public async Task<IActionResult> Products_ReadByBidding([DataSourceRequest] DataSourceRequest request, Guid BiddingID)
        {
            // Same include pattern as the category read, here for product SKU and name.
            List<string> includes = new List<string> { "ProductSKU", "ProductName" };

            // Products are looked up by the bidding id, with an empty string as the second filter
            // value.
            GridResult<Product<Guid>> result = await this._ProductService.GetListParentOption(auditLog, BiddingID, string.Empty,
                this._GridInfraestructure.CreateOptionsFromRequest(request, includes));

            List<BiddingProduct<Guid>> biddingProducts = new List<BiddingProduct<Guid>>();

            // Reshapes each product into a BiddingProduct that carries only ID, SKU, name and
            // manufacturer, plus the manufacturer id copied to the top level.
            foreach (var item in result.Data)
            {
                biddingProducts.Add(new BiddingProduct<Guid>()
                {
                    Product = new Product<Guid>()
                    {
                        ProductID = item.ProductID,
                        ProductSKU = item.ProductSKU,
                        ProductName = item.ProductName,
                        Manufacturer = item.Manufacturer
                    },
                    ManufacturerID = item.Manufacturer.ManufacturerID
                });

            }

            // Total is the service's count, not biddingProducts.Count; for example, a page of 20
            // out of 140 products reports 140.
            var list = new DataSourceResult()
            {
                Data = biddingProducts,
                Total = result.Total
            };

            return Json(list);
        }



        /// <summary>
        ///  Obtener Products para Update a la licitacion
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<IActionResult> Products_Read([DataSourceRequest] DataSourceRequest request)
        {
            // Includes are passed in the same way as in Products_ReadByBidding.
            List<string> includes = new List<string> { "ProductSKU", "ProductName" };

            // Obtener Productos de las categorias de la Licitacion
            GridResult<Product<Guid>> result = await this._ProductService.GetListByOtherValues(auditLog,
                this.User.GetADIdentifier(), Guid.Empty, "Category", this._GridInfraestructure.CreateOptionsFromRequest(request, includes));

            // Builds the same reduced BiddingProduct shape as Products_ReadByBidding, with a
            // Select instead of a loop, so it has the same need for a non-null Manufacturer.
            List<BiddingProduct<Guid>> biddingProducts = result.Data.Select(item => new BiddingProduct<Guid>()
            {
                Product = new Product<Guid>()
                {
                    ProductID = item.ProductID,
                    ProductSKU = item.ProductSKU,
                    ProductName = item.ProductName,
                    Manufacturer = item.Manufacturer
                },
                ManufacturerID = item.Manufacturer.ManufacturerID
            }).ToList();

            // As above, the pager total comes from the service result.
            var list = new DataSourceResult()
            {
                Data = biddingProducts,
                Total = result.Total
            };

            return Json(list);
        }
        #endregion



        #region Customers

        /// <summary>
        /// Obtener JSON para Licitacion a Clientes
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<IActionResult> BiddingCustomers_Read([DataSourceRequest] DataSourceRequest request)
        {
            // Starts empty so that a missing work-data row yields an empty grid.
            List<BiddingCustomer<Guid>> biddingCustomers = new List<BiddingCustomer<Guid>>();

            // Obtener clientes de la Licitacion
            GridResult<BiddingWorkData<Guid>> result = await this._BiddingWorkDataService.GetListByOtherValues(auditLog,
                this.User.GetADIdentifier(), Guid.Empty, "BiddingCustomer", null);

            // Overwrites on each row, so only the last row's JSON list is kept.
            foreach (var item in result.Data)
            {
                biddingCustomers = JsonConvert.DeserializeObject<List<BiddingCustomer<Guid>>>(item.BiddingWorkDataValue);
            }

            // Paging and filtering happen in memory over the deserialized customers.
            return Json(biddingCustomers.ToDataSourceResult(request));
        }

        /// <summary>
        /// Obtener los clientes relacionados a la licitacion
        /// </summary>
        /// <param name="request"></param>
        /// <param name="itemId"></param>
        /// <returns></returns>
        public async Task<IActionResult> BiddingCustomers_ReadByBidding([DataSourceRequest] DataSourceRequest request, Guid itemId)
        {
            // The include name goes into the options with the request's grid state.
            List<string> includes = new List<string> { "CustomerName" };

            // The service does the paging using the options built from the request; the returned
            // Data and Total are wrapped unchanged.
            var result = await this._BiddingCustomerService.GetListByIdOptionTwo(auditLog, itemId,
                 this._GridInfraestructure.CreateOptionsFromRequest(request, includes));

            var lisCustomer = new DataSourceResult()
            {
                Data = result.Data,
                Total = result.Total
            };

            return Json(lisCustomer);
        }

        #endregion

        #region Criterias

        /// <summary>
        /// Obtener los ofertantes de la licitacion para un producto
        /// </summary>
        /// <param name="request"></param>
        /// <param name="BiddingID"></param>
        /// <param name="ProductID"></param>
        /// <returns></returns>
        public async Task<IActionResult> BiddingOfferSupplier_ReadByBidding([DataSourceRequest] DataSourceRequest request, Guid BiddingID, Guid ProductID)
        {
            // Obtener los clientes ofertantes de la licitacion
            var result = await this._BiddingOfferSupplier.GetListByOtherValues(auditLog,
                                       BiddingID, ProductID, "", null);

            // The request's paging, sorting and filtering are applied in memory to whatever the
            // service returned.
            return Json(result.Data.ToDataSourceResult(request));
        }


        /// <summary>
        /// Returns the podium criteria held in the caller's work data, following the same
        /// load-and-deserialize pattern as the category and customer reads.
        /// </summary>
        public async Task<IActionResult> BiddingPodiumCriteria_Read([DataSourceRequest] DataSourceRequest request)
        {
            // Starts empty so that a missing row produces an empty grid instead of null.
            List<BiddingPodiumCriteria<Guid>> biddingPodiumCriteria = new List<BiddingPodiumCriteria<Guid>>();

            // Obtener criterios de podium de la licitacion
            var result = await this._BiddingWorkDataService.GetListByOtherValues(auditLog,
             this.User.GetADIdentifier(), Guid.Empty, "BiddingPodiumCriteria", null);

            foreach (var item in result.Data)
            {
                // Each row replaces the list, so only the last row's stored JSON is used.
                biddingPodiumCriteria = JsonConvert.DeserializeObject<List<BiddingPodiumCriteria<Guid>>>(item.BiddingWorkDataValue);
            }

            // Kendo applies the request to the full criteria list in memory.
            return Json(biddingPodiumCriteria.ToDataSourceResult(request));
        }
        #endregion
    }
}
