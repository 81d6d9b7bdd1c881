/*
 * Serves the contract administration screens: contract lists and grids, closing and extending
 * contracts, the contract detail page and its tabs, awarded supplier offers per product, joining
 * contracts, and creating contracts from a bidding's supplier offers. Most read actions fetch
 * whole lists from the injected services and join them in memory on their ID keys. They then
 * project the rows into anonymous objects and return them as plain JSON or as a Kendo
 * DataSourceResult shaped by the grid request. POST actions cast the bound view model to its
 * domain type, hand it to a service call and return the service's IApiResult as JSON. Contract
 * creation takes the active supplier offers first, then derives dates, discount and taxes, saves
 * the contract and finally saves each of its products.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ExcelDataReader;
using Galsavel.Report.Models;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.FeatureConfiguration;
using Galsavel.Milefen.Core.Dto;
using Galsavel.Milefen.Core.Helpers;
using Galsavel.Milefen.UI.Services.Contracts;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using WebAdmin.Extensions;
using WebSite.Extensions;
using WebSite.Infraestructure;
using WebSite.Models;
using WebSite.Models.Extender;
using WebSite.Models.Grid;

namespace WebSite.Controllers.Contract
{
    public partial class ContractSystemController : BaseController
    {
        /// <summary>
        /// Builds the contract list page. It returns a toolbar with collapse and refresh on the
        /// left and an Add button on the right that redirects to ContractDetail with Guid.Empty as
        /// the ID. It also fills ViewBag with bidding and customer lookups and with the grids
        /// configured for the current user.
        /// </summary>
        public async Task<IActionResult> ContractGrid()
        {
            var toolbars = new ToolbarPartialModel
            {
                Id = "ContractGrid",
                Title = "Lista de contratos",
                Icon = "grid",
                Description = "Para agregar un contrato, seleccione la tarea en la lista y pulse en 'Agregar': Para editar un contrato, selecciónelo y pulse en 'Editar'",
                Left = new List<CommandModel>
                {
                    new CommandModel { Commands = CommandEnum.collapse },
                    new CommandModel { Commands = CommandEnum.refresh }
                },
                Right = new List<CommandModel>
                {
                    new CommandModel { ClassOption = "btn-success", Text = Resource.Commands.Add, Id = "AddContract", Commands = CommandEnum.redirect, RedirectUrl = Url.Action("ContractDetail", new { ID = Guid.Empty }) }
                }
            };

            #region Presupuestos

            // The as cast assumes the service returns exactly List<Licitacion<Guid>>; the
            // projection keeps only Summary and ID, which is all the view's bidding lookup binds
            // to.
            var lstBidding = await _serviceBidding.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Bidding.Licitacion<Guid>>;
            ViewBag.LstBidding = new List<dynamic>(lstBidding.Select(u => new { u.Summary, u.ID }));

            #endregion

            #region Clientes

            // Same pattern as the bidding lookup: the customer list is cut down to Name and ID
            // pairs for the view.
            var lstCustomer = await _servicecustomer.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Contract.ContractCustomer<Guid>>;
            ViewBag.LstCustomer = new List<dynamic>(lstCustomer.Select(u => new { u.Name, u.ID }));

            #endregion

            // Grid definitions are looked up for the signed-in user and the Contract module, with
            // the contract service passed through its IServiceBase<Guid> interface.
            var lst = await _GridInfraestructure.GetGrids(User, _service as IServiceBase<Guid>, Module.Contract);
            ViewBag.ListGrids = lst;
            return View(toolbars);

        }


        #region Grid

        /// <summary>
        /// Returns contract rows as plain JSON for a client grid. All contracts are read with an
        /// empty And expression, then joined to the full bidding and customer lists to add display
        /// names.
        /// </summary>
        public async Task<IActionResult> GridContract(Guid Id)
        {
            var expr = new ComplexExpression { LogiOperator = Operator.And };

            var lstContracts = await _service.FindAsync(expr) as List<Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>>;
            var lstBiddings = await _serviceBidding.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Bidding.Licitacion<Guid>>;
            var lstCustomer = await _servicecustomer.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Contract.ContractCustomer<Guid>>;

            // Both joins are inner joins, so a contract whose BiddingId or CustomerId has no match
            // in the fetched lists is left out of the result.
            var lst = (from itm in lstContracts
                       join prt in lstBiddings on itm.BiddingId equals prt.ID
                       join lc in lstCustomer on itm.CustomerId equals lc.ID
                       select new
                       {
                           // PointOne is NumberEPI times 1.8 formatted by DynamicMoney, so
                           // NumberEPI 10 becomes 18 before formatting. ContractOpen and
                           // ContractExtended hold the negated flags: a contract with IsOpen true
                           // gives ContractOpen false. ContractObservation is always true.
                           ID = itm.ID,
                           Contract = itm.Name,
                           Bidding = prt.Summary,
                           Customer = lc.Name,
                           ContractStatusId = itm.ContractStatusId,
                           StartDate = itm.StartDate,
                           EndDate = itm.EndDate,
                           State = itm.State,
                           PointOne = (itm.NumberEPI * 1.8).DynamicMoney(),
                           ContractObservation = true,
                           ContractOpen = !itm.IsOpen,
                           ContractExtended = !itm.IsExtended
                       }).ToList();

            // With Guid.Empty every joined row is returned; any other Id keeps only rows whose ID
            // matches, which can leave the list empty.
            if (!Id.Equals(Guid.Empty))
                lst = lst.Where(u => u.ID == Id).ToList();

            return new JsonResult(lst);
        }

        /// <summary>
        /// Renders the close-contract dialog. An existing contract is shown with its current status
        /// name; an unknown Id produces a placeholder model that carries only the Id and a "not
        /// found" name.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> CancelContract(Guid Id)
        {
            var model = new ContractViewModel();

            var obj = await _service.GetElementById(Id);

            if (obj != null)
            {
                // The domain object is used as the view model through an as cast, so the service
                // has to return a ContractViewModel instance for the later property writes to
                // work.
                model = obj as ContractViewModel;
                // The status is looked up separately because the dialog shows the status name, not
                // its id.
                var statusCurrent = await _ContractStatusService.GetElementById(obj.ContractStatusId) as ContractStatusViewModel;
                model.StatusCurrent = statusCurrent.Name;

                // DateTime.MinValue is treated as "no closing date" and turned into null so the
                // date field renders blank.
                if (model.DateClosingReason.Equals(DateTime.MinValue))
                    model.DateClosingReason = null;
            }
            else
            {
                // Keeping the requested Id on the placeholder lets the dialog still refer to the
                // contract that was asked for.
                model.ID = Id;
                model.Name = "No econtrado";
            }

            return PartialView(model);
        }

        [HttpPost]
        public async Task<IActionResult> CancelContractPost([FromBody]ContractViewModel model)
        {
            // The closing itself, including any state checks, is done by the service's
            // CloseContract; this action only casts the posted model and echoes the result as
            // JSON.
            IApiResult result = await _service.CloseContract(model as Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>);
            return new JsonResult(result);
        }

        [HttpPost]
        public async Task<IActionResult> ExtendContract([FromBody]ContractViewModel model)
        {
            // Same shape as the close action, but calls ExtendContract.
            IApiResult result = await _service.ExtendContract(model as Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>);
            return new JsonResult(result);
        }

        /// <summary>
        /// Kendo read endpoint for the contract grid, optionally narrowed to one contract status.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadViewContract([DataSourceRequest]DataSourceRequest request, Guid contractStatusId)
        {
            Guid contractId = Guid.Parse("{00000000-0000-0000-0000-000000000000}");
            var expr = new ComplexExpression { LogiOperator = Operator.And };

            var dato = await _service.GetElementById(contractId);
            var lstContracts = await _service.FindAsync(expr) as List<Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>>;
            var lstBiddings = await _serviceBidding.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Bidding.Licitacion<Guid>>;
            var lstCustomer = await _servicecustomer.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Contract.ContractCustomer<Guid>>;

            // Differs from GridContract: dates go through DynamicDate, PointOne stays a raw number
            // (NumberEPI 10 gives 18), IsOpen and IsExtended are passed unchanged, and
            // DateClosingReason is included. The same inner joins drop contracts with no matching
            // bidding or customer.
            var lst = (from itm in lstContracts
                       join prt in lstBiddings on itm.BiddingId equals prt.ID
                       join lc in lstCustomer on itm.CustomerId equals lc.ID
                       select new
                       {
                           ID = itm.ID,
                           Name = itm.Name,
                           Contract = itm.Name,
                           Bidding = prt.Summary,
                           Customer = lc.Name,
                           ContractStatusId = itm.ContractStatusId,
                           StartDate = itm.StartDate.DynamicDate(),
                           EndDate = itm.EndDate.DynamicDate(),
                           State = itm.State,
                           PointOne = itm.NumberEPI * 1.8,
                           ContractOpen = itm.IsOpen,
                           ContractExtended = itm.IsExtended,
                           DateClosingReason = itm.DateClosingReason
                       }).ToList();
            // The status filter is applied only when the caller passes an id different from the
            // parsed constant; otherwise all joined rows are returned.
            if (contractStatusId != Guid.Parse("{00000000-0000-0000-0000-000000000000}"))
            {
                lst = lst.Where(u => u.ContractStatusId == contractStatusId).ToList();
            }

            // Paging, sorting and filtering from the grid request are applied in memory to the
            // already materialized list.
            return Json(await lst.ToDataSourceResultAsync(request));
        }

        #endregion

        #region Index Contract
        /// <summary>
        /// Loads the contract detail page: a blank model for Guid.Empty, or the stored contract
        /// otherwise. It then fills ViewBag with statuses, biddings, document types, memberships,
        /// percentage settings and users.
        /// </summary>
        [HttpGet]
        public async Task<IActionResult> Index(Guid Id)
        {
            var model = new ContractViewModel();
            if (Id.Equals(Guid.Empty))
            {
                model = new ContractViewModel();
            }
            else
            {
                // As with the other lookups, the as cast requires the service to return a
                // ContractViewModel; model.Porcentaje is written to afterwards.
                model = await _service.GetElementById(Id) as ContractViewModel;
            }

            var lstStatus = await _ContractStatusService.GetListAsync();
            ViewBag.LstStatus = lstStatus;

            var lstBiddings = await _serviceBidding.GetListAsync();
            ViewBag.LstBidding = lstBiddings;

            var lstDocumentType = await _ServiceDocumentType.GetListAsync();
            ViewBag.LstDocumentType = lstDocumentType;

            // Only memberships that compare equal to "Funcionario" are offered in the view.
            var lstMemberShip = await _serviceMemberShip.GetListAsync("Funcionario", Compare.Equal);
            ViewBag.LstMemberShip = lstMemberShip;

            var lstConfigurations = await _ConfigurationTableService.GetListAsync() as List<FeatureConfigurationCompany<Guid>>;
            // The percentage options are the configuration rows whose Key contains
            // "PorcentajeConsumo" as a substring; string.Contains is ordinal, so the match is
            // case-sensitive.
            ViewBag.LstPorcentajes = lstConfigurations.FindAll(u => u.Key.Contains("PorcentajeConsumo"));

            // The company id comes from the configured azureAdOptions.CompanyID; Guid.Parse throws
            // FormatException if that setting is not a valid GUID.
            CompanyViewModel compania = (CompanyViewModel)await _CompanyService.GetElementById(Guid.Parse(azureAdOptions.CompanyID));            
            // A missing company falls back to 25; otherwise the company's PercentageEPINeeds value
            // is used.
            model.Porcentaje = compania == null ? 25 : compania.PercentageEPINeeds;

            // ResUsers yields a result whose Value is handed to the view, next to the full name of
            // the current user.
            var users = await ResUsers();
            ViewBag.Users = users.Value;
            ViewBag.UserActual = UserActual.FullName;
            return View(model);
        }
        #endregion

        #region Extended
        /// <summary>
        /// Returns an empty contract partial. A WCF FaultException&lt;ExceptionDetail&gt; becomes
        /// status 505 carrying only its message; any other exception becomes status 500 with the
        /// exception object as the body.
        /// </summary>
        public IActionResult Contract()
        {
            try
            {
                var model = new ContractViewModel();
                return PartialView(model);
            }
            catch (System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail> ex)
            {
                return StatusCode(505, ex.Message);
            }
            catch (Exception e)
            {
                return StatusCode(500, e);
            }
        }

        /// <summary>
        /// Ejecuta el tab de categorias
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public IActionResult AddCategory(Guid Id, Boolean Visible)
        {
            // The route supplies Id and Visible; the partial only needs the contract id and
            // whether its sub-tab is shown.
            var model = new ContractViewModel();
            model.SubTabVisible = Visible;
            model.ContractID = Id;

            return PartialView(model);
        }

        /// <summary>
        /// Ejecuta el tab de productos
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public IActionResult AddProduct(Guid Id, Boolean Visible)
        {
            // Same route pattern and model setup as AddCategory, rendered with the product tab's
            // partial.
            var model = new ContractViewModel();
            model.SubTabVisible = Visible;
            model.ContractID = Id;

            return PartialView(model);
        }

        /// <summary>
        /// Renders the supplier detail for one awarded product. It puts the awarded offer rows, the
        /// contracted quantity, the pending quantity and an exhausted flag in ViewBag, and loads
        /// the existing contract product when a contract id is given.
        /// </summary>
        [HttpGet("[controller]/[action]/{BiddingID}/{ProductID}/{ContractID}/{SupplierID}")]
        public async Task<IActionResult> SupplierExtra(Guid BiddingID, Guid ProductID, Guid ContractID, Guid SupplierID)
        {
            var toolbars = new ToolbarPartialModel
            {
                Id = Resource.ModalId.TabStrip,
                Left = new List<CommandModel>
                {
                    new CommandModel { ClassOption = "btn-success", Text = Resource.Commands.Close, Icon = IconEnum.success, Id = Resource.ModalId.Close, Commands = CommandEnum.dismiss }
                },
                Right = new List<CommandModel>
                {
                    new CommandModel { ClassOption = "btn-success",Text = Resource.Commands.Add, Icon = IconEnum.success, Commands = CommandEnum.onclick, OnClickFunction = "Add()" },
                    new CommandModel { ClassOption = "btn-success",Text = Resource.Commands.Edit, Icon = IconEnum.success, Commands = CommandEnum.onclick, OnClickFunction = "Edit()" },
                }
            };

            // Cargo la oferta de los proveedores.
            var expr = new ComplexExpression { LogiOperator = Operator.And };
            // The awarded option is looked up by bidding, product and supplier together.
            var BiddingOfferSupplier = await _AwardedOptionService.GetOfferAwardedOption(BiddingID, ProductID, SupplierID) as List<Galsavel.Milefen.Core.Domain.BiddingOffer.AwardedOption_View<Guid>>;

            ViewBag.BiddingOfferSupplier = BiddingOfferSupplier;

            // Only the first offer row is used for the quantities, so the list must have at least
            // one row. Terminado is true exactly when that row's QuantityPending is 0: Quantity
            // 100 with QuantityPending 0 gives CantidadContratada 100, Pendiente 0 and Terminado
            // true.
            var cantidadContratada = BiddingOfferSupplier.FirstOrDefault().Quantity;
            var Agotado = BiddingOfferSupplier.FirstOrDefault().QuantityPending.Equals(0) ? true : false;
            var pendiente = BiddingOfferSupplier.FirstOrDefault().QuantityPending;

            ViewBag.CantidadContratada = cantidadContratada;
            ViewBag.Terminado = Agotado;
            ViewBag.Pendiente = pendiente;

            var model = new ContractProductViewModel();

            // Si ya se tiene el producto contratado, cargo el producto del contrato.
            if (ContractID != Guid.Parse("{00000000-0000-0000-0000-000000000000}"))
            {
                // The keys are set on the fresh model first, so the view still has them when no
                // stored contract product matches.
                model.ContractID = ContractID;
                model.BiddingOfferProductID = ProductID;
                model.BiddingSupplierID = SupplierID;

                // A stored contract product is matched on contract, bidding offer product and
                // bidding supplier together.
                var expr1 = new ComplexExpression { LogiOperator = Operator.And };
                expr1.AddSimple("ContractId", ContractID);
                expr1.AddSimple("BiddingOfferProductId", ProductID);
                expr1.AddSimple("BiddingSupplierId", SupplierID);

                var contractProduct = await _serviceproduct.FindAsync(expr1) as List<Galsavel.Milefen.Core.Domain.Contract.ContractProduct<Guid>>;
                if (contractProduct != null)
                {
                    if (contractProduct.FirstOrDefault() != null)
                    {
                        // The first match replaces the model, and its Quantity is copied again
                        // from the same domain row.
                        model = contractProduct.FirstOrDefault() as ContractProductViewModel;
                        model.Quantity = contractProduct.FirstOrDefault().Quantity;
                    }
                }
            }

            return PartialView(model);
        }

        /// <summary>
        /// Ejecuta el tab de clientes
        /// </summary>
        [HttpGet("[controller]/[action]/{Id}/{Visible}")]
        public IActionResult AddCustomer(Guid Id, Boolean Visible)
        {
            var model = new ContractViewModel();
            model.SubTabVisible = Visible;
            model.ContractID = Id;

            return PartialView(model);
        }
        #endregion

        #region Categories

        /// <summary>
        /// Returns contract rows as JSON in the same shape as CustomerGrid and ProductGrid: name,
        /// status id, dates, state and PointOne, which is NumberEPI times 1.8. An empty Id returns
        /// all contracts; any other Id returns only the matching one.
        /// </summary>
        public async Task<IActionResult> CategoryGrid(Guid Id)
        {

            var expr = new ComplexExpression { LogiOperator = Operator.And };
            var lstCategories = await _service.FindAsync(expr) as List<Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>>;
            var lstBiddings = await _serviceBidding.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Bidding.Licitacion<Guid>>;
            var lstCustomer = await _servicecustomer.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Contract.ContractCustomer<Guid>>;
            var dato = await (_service.GetElementById(Id));

            var lst = (from itm in lstCategories
                       select new
                       {
                           ID = itm.ID,
                           Name = itm.Name,
                           Contract = itm.Name,
                           ContractStatusId = itm.ContractStatusId,
                           StartDate = itm.StartDate,
                           EndDate = itm.EndDate,
                           State = itm.State,
                           PointOne = itm.NumberEPI * 1.8
                       }).ToList();
            if (!Id.Equals(Guid.Empty))
                lst = lst.Where(u => u.ID == Id).ToList();
            return new JsonResult(lst);
        }

        /// <summary>
        /// Builds the same contract projection as CategoryGrid, again narrowed to one contract
        /// unless Id is Guid.Empty.
        /// </summary>
        public async Task<IActionResult> CustomerGrid(Guid Id)
        {


            var expr = new ComplexExpression { LogiOperator = Operator.And };
            var lstCategories = await _service.FindAsync(expr) as List<Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>>;
            var lstBiddings = await _serviceBidding.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Bidding.Licitacion<Guid>>;
            var lstCustomer = await _servicecustomer.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Contract.ContractCustomer<Guid>>;
            var dato = await (_service.GetElementById(Id));

            var lst = (from itm in lstCategories
                       select new
                       {
                           ID = itm.ID,
                           Name = itm.Name,
                           Contract = itm.Name,
                           ContractStatusId = itm.ContractStatusId,
                           StartDate = itm.StartDate,
                           EndDate = itm.EndDate,
                           State = itm.State,
                           PointOne = itm.NumberEPI * 1.8
                       }).ToList();
            if (!Id.Equals(Guid.Empty))
                lst = lst.Where(u => u.ID == Id).ToList();
            return new JsonResult(lst);
        }

        /// <summary>
        /// Builds the same contract projection as CategoryGrid and CustomerGrid, with the same Id
        /// filter.
        /// </summary>
        public async Task<IActionResult> ProductGrid(Guid Id)
        {


            var expr = new ComplexExpression { LogiOperator = Operator.And };
            var lstCategories = await _service.FindAsync(expr) as List<Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>>;
            var lstBiddings = await _serviceBidding.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Bidding.Licitacion<Guid>>;
            var lstCustomer = await _servicecustomer.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Contract.ContractCustomer<Guid>>;
            var dato = await (_service.GetElementById(Id));

            var lst = (from itm in lstCategories
                       select new
                       {
                           ID = itm.ID,
                           Name = itm.Name,
                           Contract = itm.Name,
                           ContractStatusId = itm.ContractStatusId,
                           StartDate = itm.StartDate,
                           EndDate = itm.EndDate,
                           State = itm.State,
                           PointOne = itm.NumberEPI * 1.8
                       }).ToList();
            if (!Id.Equals(Guid.Empty))
                lst = lst.Where(u => u.ID == Id).ToList();
            return new JsonResult(lst);
        }

        /// <summary>
        /// Kendo read endpoint whose rows come from the full contract category list, with Contract
        /// repeating the category Name.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadCustomer([DataSourceRequest]DataSourceRequest request, Guid itemId)
        {

            Guid contractId = itemId;
            var dato = await _service.GetElementById(contractId);
            var lstCategories = await _servicecategory.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Contract.ContractCategory<Guid>>;

            var lst = (from itm in lstCategories
                       select new
                       {
                           ID = itm.ID,
                           Name = itm.Name,
                           Contract = itm.Name,
                           StartDate = itm.StartDate,
                           EndDate = itm.EndDate,
                           State = itm.State
                       }).ToList();
            return Json(await lst.ToDataSourceResultAsync(request));
        }

        /// <summary>
        /// Builds the same category projection as ReadCustomer and returns it through the grid
        /// request.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadCategory([DataSourceRequest]DataSourceRequest request, Guid itemId)
        {

            Guid contractId = itemId;
            var dato = await _service.GetElementById(contractId);
            var lstCategories = await _servicecategory.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Contract.ContractCategory<Guid>>;

            var lst = (from itm in lstCategories
                       select new
                       {
                           ID = itm.ID,
                           Name = itm.Name,
                           Contract = itm.Name,
                           StartDate = itm.StartDate,
                           EndDate = itm.EndDate,
                           State = itm.State
                       }).ToList();
            return Json(await lst.ToDataSourceResultAsync(request));
        }

        /// <summary>
        /// Kendo read endpoint over all contract products. Start and end dates come from each
        /// product's BiddingOfferTime, so every product needs that object loaded.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> ReadProduct([DataSourceRequest]DataSourceRequest request, Guid itemId)
        {

            Guid contractId = itemId;
            var dato = await _service.GetElementById(contractId);
            var lstCategories = await _serviceproduct.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Contract.ContractProduct<Guid>>;

            var lst = (from itm in lstCategories
                       select new
                       {
                           ID = itm.ID,
                           Name = itm.Name,
                           Contract = itm.Name,
                           StartDate = itm.BiddingOfferTime.StartDate,
                           EndDate = itm.BiddingOfferTime.EndDate,
                           State = itm.State
                       }).ToList();
            return Json(await lst.ToDataSourceResultAsync(request));
        }

        #endregion

        #region Product

        /// <summary>
        /// Despliego los productos del Contrato.
        /// </summary>
        [HttpGet("[controller]/[action]/{ProductID}/{ContractID}/{SupplierID}")]
        public async Task<IActionResult> DetailProduct(Guid ProductID, Guid ContractID, Guid SupplierID)
        {
            // Renders the product detail partial for one contract product, with the supplier's
            // offers for the product in ViewBag.
            var toolbars = new ToolbarPartialModel
            {
                Id = Resource.ModalId.TabStrip,
                Left = new List<CommandModel>
                {
                    new CommandModel { ClassOption = "btn-success", Text = Resource.Commands.Close, Icon = IconEnum.success, Id = Resource.ModalId.Close, Commands = CommandEnum.dismiss }
                },
                Right = new List<CommandModel>
                {
                    new CommandModel { ClassOption = "btn-success",Text = Resource.Commands.Add, Icon = IconEnum.success, Commands = CommandEnum.onclick, OnClickFunction = "Add()" },
                    new CommandModel { ClassOption = "btn-success",Text = Resource.Commands.Edit, Icon = IconEnum.success, Commands = CommandEnum.onclick, OnClickFunction = "Edit()" },
                }
            };

            // Ver las compras del proveedor
            var expr = new ComplexExpression { LogiOperator = Operator.And };
            // The supplier offer view is filtered on both product and supplier, so only that
            // supplier's offers for this product are listed.
            expr.AddSimple("ProductId", ProductID);
            expr.AddSimple("SupplierId", SupplierID);

            var BiddingOfferSupplier = await _BiddingOfferSupplier.FindAsync(expr) as List<Galsavel.Milefen.Core.Domain.BiddingOffer.BiddinOfferSupplier_View<Guid>>;

            ViewBag.BiddingOfferSupplier = BiddingOfferSupplier;

            var model = new ContractProductViewModel();
            // Si ya se tiene el producto contratado, cargo el producto del contrato.
            if (ContractID != Guid.Parse("{00000000-0000-0000-0000-000000000000}"))
            {
                var expr1 = new ComplexExpression { LogiOperator = Operator.And };
                expr1.AddSimple("ContractId", ContractID);
                expr1.AddSimple("BiddingOfferProductId", ProductID);
                expr1.AddSimple("BiddingSupplierId", SupplierID);

                // Same lookup as SupplierExtra. Here the model stays empty when nothing matches,
                // with no keys preset, and Quantity is not copied separately.
                var contractProduct = await _serviceproduct.FindAsync(expr1) as List<Galsavel.Milefen.Core.Domain.Contract.ContractProduct<Guid>>;
                if (contractProduct != null)
                {
                    if (contractProduct.FirstOrDefault() != null)
                        model = contractProduct.FirstOrDefault() as ContractProductViewModel;
                }
            }

            return PartialView(model);
        }

        /// <summary>
        /// Returns the awarded offers of a product across all suppliers as JSON, with supplier
        /// names filled in. Lock decides whether the quantities are kept as stored or cleared.
        /// </summary>
        [HttpGet("[controller]/[action]/{ProductID}/{BiddingID}/{Lock}")]
        public async Task<IActionResult> GridOffer(Guid ProductID, Guid BiddingID, Boolean Lock)
        {
            ViewBag.ProductId = ProductID;
            ViewBag.Locked = Lock;

            #region Buscar la oferta ganadora del producto

            // Passing null for the supplier widens the lookup to every supplier's awarded option
            // for this bidding and product.
            var lstOffers = await _AwardedOptionService.GetOfferAwardedOption(BiddingID, ProductID, null) as List<Galsavel.Milefen.Core.Domain.BiddingOffer.AwardedOption_View<Guid>>;

            if (lstOffers.Count > 0)
            {
                var firstOffer = lstOffers.FirstOrDefault();
                // Trace with offers of quantity 5 and 3: the sum is 8 and the first offer is 5, so
                // availableQuantity is 3. The next line caps it at the sum, which leaves 3
                // unchanged.
                var availableQuantity = lstOffers.Sum(u => u.Quantity) - firstOffer.Quantity;
                var assignedQuantity = (decimal)0;
                availableQuantity = availableQuantity > lstOffers.Sum(u => u.Quantity) ? lstOffers.Sum(u => u.Quantity) : availableQuantity;

                if (Lock == false)
                {
                    // When unlocked, the first offer's quantity is kept in assignedQuantity and
                    // the offer itself is set to 0.
                    assignedQuantity = firstOffer.Quantity;
                    firstOffer.Quantity = (decimal)0;
                }

                for (var i = 0; i < lstOffers.Count; i++)
                {
                    lstOffers[i].Expanded = false;
                    // Supplier names are fetched one offer at a time from the membership service,
                    // so a list of N offers costs N lookups, and each supplier has to be found for
                    // Name to be read.
                    var suplier = await _serviceMemberShip.GetElementById(lstOffers[i].SupplierId) as DomainObjectRoleViewModel;
                    lstOffers[i].SupplierName = suplier.Name;

                    if (Lock == false)
                        lstOffers[i].Quantity = (decimal)0;
                }

                // firstOffer is the same object as lstOffers[0] and was already set to 0, so when
                // unlocked every returned Quantity is 0. Trace: 5 and 3 become 0 and 0. When
                // locked, the stored quantities are returned unchanged.
                if (Lock == false)
                    lstOffers[0].Quantity = firstOffer.Quantity;
            }
            #endregion

            return new JsonResult(lstOffers);
        }

        /// <summary>
        /// Kendo version of the offer grid: it adds supplier names and collapses the rows the same
        /// way, but leaves quantities untouched.
        /// </summary>
        public async Task<IActionResult> ReadGridOffer([DataSourceRequest]DataSourceRequest request, Guid BiddingID, Guid ProductID)
        {
            var lstOffers = await _AwardedOptionService.GetOfferAwardedOption(BiddingID, ProductID, null) as List<Galsavel.Milefen.Core.Domain.BiddingOffer.AwardedOption_View<Guid>>;

            if (lstOffers.Count > 0)
            {
                for (var i = 0; i < lstOffers.Count; i++)
                {
                    lstOffers[i].Expanded = false;
                    var suplier = await _serviceMemberShip.GetElementById(lstOffers[i].SupplierId) as DomainObjectRoleViewModel;
                    lstOffers[i].SupplierName = suplier.Name;

                }
            }

            return Json(await lstOffers.ToDataSourceResultAsync(request));
        }

        /// <summary>
        /// Lists the contract products tied to one bidding offer product, with their lock flag.
        /// Because ID is the bidding offer product id, every row in the result carries the same ID.
        /// </summary>
        public async Task<IActionResult> LockProduct(Guid Id)
        {

            var expr = new ComplexExpression { LogiOperator = Operator.And };
            expr.AddSimple("BiddingOfferProductId", Id);
            var lstCategories = await _serviceproduct.FindAsync(expr) as List<Galsavel.Milefen.Core.Domain.Contract.ContractProduct<Guid>>;
            var dato = await (_service.GetElementById(Id));

            var lst = (from itm in lstCategories
                       select new
                       {
                           ID = itm.BiddingOfferProductId,
                           Name = itm.BiddingOfferProductName,
                           Contract = itm.BiddingOfferProductName,
                           StartDate = itm.BiddingOfferTime.StartDate,
                           EndDate = itm.BiddingOfferTime.EndDate,
                           State = itm.State,
                           LockProduct = itm.LockProduct
                       }).ToList();
            return new JsonResult(lst);
        }

        [HttpPost]
        public async Task<IActionResult> UpdContractProductLock([FromBody]ContractProductViewModel model)
        {
            // Saving the lock state is done by UpdateContractLock; the posted view model is only
            // cast to the domain type.
            IApiResult result = await _serviceproduct.UpdateContractLock(model as Galsavel.Milefen.Core.Domain.Contract.ContractProduct<Guid>);
            return new JsonResult(result);
        }

        /// <summary>
        /// Adds one supplier product to a contract. Only the first entry of LstProductSupplier is
        /// used, and it is checked through DeterminarEstado before it is saved.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> AddContractSupplier([FromBody]ContractViewModel model)
        {
            ContractProductViewModel producto = model.LstProductSupplier.FirstOrDefault();
            var resultado = (ApiResult)null;

            // The returned ApiResult is the one sent back to the client; the save below only
            // happens when it reports IsOk.
            resultado = await DeterminarEstado(producto, model.ID, resultado);

            if (resultado.IsOk == true)
            {
                IApiResult result = await _serviceproduct.SaveOrUpdateAsync(producto as Galsavel.Milefen.Core.Domain.Contract.ContractProduct<Guid>);

                // When the save fails, the message from DeterminarEstado is returned unchanged.
                // When it succeeds, the message is replaced with the success text.
                if (result.IsOk == true)
                {
                    resultado.IsOk = true;
                    resultado.Message = "El proveedor ha sido agregado exitosamente.";
                }
            }

            return new JsonResult(resultado);
        }
        #endregion

        #region "JoinContract"

        [HttpGet("[controller]/[action]/{BiddingID}/{ContractID}/{IsJoin}")]
        public async Task<IActionResult> JoinContract(Guid BiddingID, Guid ContractID, bool IsJoin)
        {
            // The route values pass through ViewBag so the partial can start its grid request with
            // the same bidding, contract and join mode.
            ViewBag.BiddingID = BiddingID;
            ViewBag.ContractID = ContractID;
            ViewBag.IsJoin = IsJoin;

            return PartialView();
        }

        [HttpPost("[controller]/[action]/{BiddingID}/{ContractID}/{IsJoin}")]
        public async Task<IActionResult> GridJoinContract(Guid BiddingID, Guid ContractID, bool IsJoin)
        {

            // The service decides which contracts may be joined; this action only adds display
            // names to what it returns.
            var lstContracts = await _service.GetAvailableContracts(BiddingID, ContractID, IsJoin);

            if (lstContracts != null)
            {
                foreach (var item in lstContracts)
                {
                    // Customer and status names are looked up per contract, two service calls for
                    // each item. A null list from the service is returned as JSON null.
                    var customer = (CustomerViewModel)await _servicecustomer.GetElementById(item.CustomerId);
                    item.Customer = customer.Name;

                    var status = (ContractStatusViewModel)await _ContractStatusService.GetElementById(item.ContractStatusId);
                    item.StatusName = status.Name;

                }
            }

            return new JsonResult(lstContracts);
        }

        /// <summary>
        /// Kendo read endpoint listing the other contracts of a bidding that can be joined to
        /// ContractID.
        /// </summary>
        public async Task<IActionResult> ReadContractsByBidding([DataSourceRequest]DataSourceRequest request, Guid ContractID, Guid BiddingID)
        {
            var expr = new ComplexExpression { LogiOperator = Operator.And };
            expr.AddSimple("BiddingId", BiddingID);

            var lstContracts = await _service.FindAsync(expr) as List<Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>>;
            var lstBiddings = await _serviceBidding.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Bidding.Licitacion<Guid>>;
            var lstStatus = await _ContractStatusService.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Contract.ContractStatus<Guid>>;
            var lstCustomers = await _servicecustomer.GetListAsync() as List<Galsavel.Milefen.Core.Domain.Contract.ContractCustomer<Guid>>;

            // Rows need matching bidding, status and customer entries, because all three joins are
            // inner joins.
            var lst = (from objContract in lstContracts
                       join objLicitacion in lstBiddings on objContract.BiddingId equals objLicitacion.ID
                       join objStatus in lstStatus on objContract.ContractStatusId equals objStatus.ID
                       join objCustomer in lstCustomers on objContract.CustomerId equals objCustomer.ID
                       select new
                       {
                           // BiddingStatus is true only when the bidding's State is 3, 4 or 6;
                           // HasBlock is always false. The trailing filter removes the current
                           // contract and any contract whose status is OPEN or CERRADO.
                           ID = objContract.ID,
                           Contract = objContract.Name,
                           Bidding = objLicitacion.Summary,
                           Customer = objCustomer.Name,
                           ContractStatusId = objContract.ContractStatusId,
                           State = objContract.State,
                           Status = objContract.NameStatus,
                           Date = objContract.Date.DynamicDate(),
                           HasBlock = false,
                           BiddingStatus = (objLicitacion.State == 3) ? true : ((objLicitacion.State == 4) ? true : ((objLicitacion.State == 6) ? true : false))
                       }).Where(o => o.ID != ContractID && o.ContractStatusId != ContractStatus.OPEN && o.ContractStatusId != ContractStatus.CERRADO).ToList();
            return Json(await lst.ToDataSourceResultAsync(request));
        }

        public async Task<IActionResult> ReadContractsJoined([DataSourceRequest]DataSourceRequest request, Guid ContractID)
        {

            var expr = new ComplexExpression { LogiOperator = Operator.And };
            // Only join records with State 1 whose parent is ContractID are listed.
            expr.AddSimple("State", 1);
            expr.AddSimple("ParentContractId", ContractID);

            var lstContracts = await _ServiceJoinContract.FindAsync(expr) as List<Galsavel.Milefen.Core.Domain.Contract.JoinContract_View<Guid>>;
            var lst = lstContracts;
            return Json(await lst.ToDataSourceResultAsync(request));
        }

        [HttpPost]
        public async Task<IActionResult> MergeContracts([FromBody]JoinContractViewModel model)
        {

            // Merging is done by the service with the parent id and the selected contract range;
            // its message string is returned as the JSON body.
            string mensajeResultado = await _service.MergeContracts(model.ParentContractId, model.LstContractRange);

            return new JsonResult(mensajeResultado);
        }

        [HttpPost]
        public async Task<IActionResult> UndoJoinContracts([FromBody]JoinContractViewModel model)
        {

            // Undoing needs only the contract range; the service's message string is returned as
            // JSON.
            string mensajeResultado = await _service.UndoJoinContracts(model.LstContractRange);

            return new JsonResult(mensajeResultado);
        }

        #endregion

        #region "Contract Firm"

        /// <summary>
        /// Firma de un contrato por el proveedor.
        /// </summary>
        public async Task<IActionResult> CreateContract(Guid Id)
        {
            // Fills ViewBag for the contract-signing dialog from one bidding. A direct cast is
            // used, so the service has to return a BiddingViewModel. Quantity is formatted with
            // two decimals in Spanish culture, so 12345.5 shows as "12.345,50".
            var lstLicitacion = (BiddingViewModel)await _serviceBidding.GetElementById(Id);

            ViewBag.id = lstLicitacion.ID;
            ViewBag.Name = lstLicitacion.Name;
            ViewBag.Summary = lstLicitacion.Summary;
            ViewBag.Cantidad = lstLicitacion.Quantity.ToString("N2", System.Globalization.CultureInfo.CreateSpecificCulture("es"));
            ViewBag.state = "";


            return PartialView();
        }

        /// <summary>
        /// Kendo read endpoint listing the active supplier offers, those with State 1, for one
        /// bidding offer. Money fields go through DynamicMoney and dates through DynamicDate.
        /// </summary>
        public async Task<IActionResult> ReadCreateContracts([DataSourceRequest]DataSourceRequest request, Guid BiddingID)
        {

            var expr = new ComplexExpression { LogiOperator = Operator.And };
            expr.AddSimple("State", 1);
            expr.AddSimple("BiddingOfferId", BiddingID);

            var lstContracts = await _BiddingOfferSupplier.FindAsync(expr) as List<Galsavel.Milefen.Core.Domain.BiddingOffer.BiddinOfferSupplier_View<Guid>>;
            var lst = (from itm in lstContracts
                       select new
                       {
                           Id = itm.ID,
                           Contract = itm.BiddingOfferProductName,
                           Name = itm.SupplierName,
                           UnitPrice = itm.UnitPrice.DynamicMoney(),
                           TaxesPercentage = itm.TaxesPercentage,
                           Quantity = itm.Quantity,
                           TotalDiscountPercentage = itm.TotalDiscountPercentage,
                           TotalFreight = itm.TotalFreight.DynamicMoney(),
                           TotalWarranty = itm.TotalWarranty.DynamicMoney(),
                           StartDate = itm.StartDate.DynamicDate(),
                           EndDate = itm.EndDate.DynamicDate(),
                           State = itm.State
                       }).ToList();
            return Json(await lst.ToDataSourceResultAsync(request));
        }

        /// <summary>
        /// Firma de un contrato por el proveedor, se crean varios contratos.
        /// </summary>
        [HttpPost]
        public async Task<IActionResult> CreateContract([FromBody]ContractViewModel model)
        {
            // Creates contracts from a bidding offer. The working model starts with BiddingId and
            // LicitacionOfertaId from the request, but it is replaced by the first entry of
            // LstContractsCreate when that list has entries.
            ContractViewModel contractViewModel = new ContractViewModel();

            var boolContratoTerminado = false;

            contractViewModel.BiddingId = model.BiddingId;
            contractViewModel.LicitacionOfertaId = model.LicitacionOfertaId;
            if (model.LstContractsCreate != null)
                if (model.LstContractsCreate.Count > 0)
                    contractViewModel = model.LstContractsCreate.FirstOrDefault();

            // In single-contract mode the request list is reduced to the one working model, so the
            // loop below runs once; that list has to be non-null here.
            if (model.IsMultiContrac == false)
            {
                // limpio la lista originl.
                model.LstContractsCreate.Clear();
                model.LstContractsCreate.Add(contractViewModel);
                contractViewModel.IsMultiContrac = false;
            }

            #region Proveedores Ganadores

            // The product list is rebuilt from the bidding offer's active supplier offers, so any
            // products posted with the working model are discarded.
            contractViewModel.LstProductSupplier = new List<ContractProductViewModel>();
            var listaObject = new List<Galsavel.Milefen.Core.Domain.BiddingOffer.BiddinOfferSupplier_View<Guid>>();

            var expr = new ComplexExpression { LogiOperator = Operator.And };
            expr.AddSimple("BiddingOfferId", contractViewModel.LicitacionOfertaId);
            expr.AddSimple("State", 1);
            listaObject = await _BiddingOfferSupplier.FindAsync(expr) as List<Galsavel.Milefen.Core.Domain.BiddingOffer.BiddinOfferSupplier_View<Guid>>;

            // boolContratoTerminado starts true and stays true only while each offer has
            // AvailableQuantity 0. Trace: 0, 2, 0 turns it false at the second offer, and it stays
            // false after that.
            boolContratoTerminado = true;
            foreach (var item in listaObject)
            {
                var resultado = (ApiResult)null;

                // Each offer becomes a contract product linked to the working model's ID. Its own
                // ID is a fresh Guid here and is reset before saving.
                var producto = new ContractProductViewModel
                {
                    BiddingOfferProductId = item.ID,
                    BiddingSupplierId = item.SupplierId,
                    ContractProductId = contractViewModel.ID,
                    BiddingOfferProductName = item.BiddingOfferProductName,
                    BiddingSupplierName = item.SupplierName,
                    SupplierName = item.SupplierName,
                    BiddingProductName = item.BiddingOfferProductName,
                    ContractId = contractViewModel.ID,
                    ContractProductName = "",
                    Date = DateTime.UtcNow,
                    ID = Guid.NewGuid(),
                    ProductId = item.ProductId,
                    SupplierId = item.SupplierId,
                    Quantity = item.Quantity,
                    State = 1,
                    Total = item.TotalPaymentCondition,
                    UnitPrice = item.UnitPrice,
                    ViewByUser = false,
                    UserUpdate = "",
                    BiddingOfferTime = item.BiddingOfferTime
                };

                if (boolContratoTerminado == true)
                    boolContratoTerminado = item.AvailableQuantity == 0 ? true : false;
                contractViewModel.LstProductSupplier.Add(producto);

                // DeterminarEstado is called for every product; its result lives only inside this
                // iteration.
                resultado = await DeterminarEstado(producto, model.ID, resultado);
            }
            #endregion

            // Ciclo de envio de contratos a crear
            foreach (var item in model.LstContractsCreate)
            {

                #region Determinar fecha final contrato
                // FechaContrato works on the shared m_FechaMaxMin helper, and its m_FechaInicio
                // and m_FechaFin fields have to be read right after the call, before anything else
                // uses the helper.
                m_FechaMaxMin.FechaContrato(contractViewModel.LstProductSupplier);

                contractViewModel.StartDate = m_FechaMaxMin.m_FechaInicio;
                contractViewModel.EndDate = m_FechaMaxMin.m_FechaFin;

                #endregion

                var idContract = Guid.NewGuid();

                #region Determinar el valor de todo el contrato, aplicando el descuento y los impuestos

                // Discount and taxes are amounts summed over the products. For each product its
                // own TotalDiscountPercentage is used, otherwise the contract's Discount,
                // otherwise 0. Trace: unit price 10 and quantity 5 give 50, so a 10% discount adds
                // 5 and a 19% tax rate adds 9.5.
                var descuento = (decimal)0;
                var impuetos = (decimal)0;

                foreach (var prodSup in contractViewModel.LstProductSupplier)
                {
                    decimal descuentoAux = 0;
                    if (prodSup.BiddingOfferTime.TotalDiscountPercentage != 0)
                        descuentoAux = prodSup.BiddingOfferTime.TotalDiscountPercentage;
                    else if (contractViewModel.Discount != 0)
                        descuentoAux = contractViewModel.Discount;

                    var totalPagar = (prodSup.BiddingOfferTime.UnitPrice * prodSup.BiddingOfferTime.Quantity);
                    descuento += totalPagar * descuentoAux / 100;
                    impuetos += totalPagar * model.TaxesPercentage / 100;
                }

                // A new ID is given to the contract before saving, and Discount and Taxes now hold
                // the computed amounts, not percentages.
                contractViewModel.ID = idContract;
                contractViewModel.Discount = descuento;
                contractViewModel.Taxes = impuetos;
                #endregion

                string mensajeResultado = string.Empty;
                ApiResult result = new ApiResult();

                // The contract number comes from RandomNumber.
                contractViewModel.Number = RandomNumber();
                var resultado = await _service.SaveOrUpdateAsync(contractViewModel as Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>);

                if (resultado.IsOk == true)
                {
                    ContractProductViewModel producto;
                    // Each product is attached to the new contract id, dated now in UTC and given
                    // Guid.Empty as its ID before saving. The loop stops at the first failed save
                    // and keeps that failure's message.
                    for (var i = 0; i < contractViewModel.LstProductSupplier.Count; i++)
                    {
                        producto = contractViewModel.LstProductSupplier[i];

                        producto.ContractId = idContract;
                        producto.Date = DateTime.UtcNow;
                        producto.ID = Guid.Empty;

                        mensajeResultado = string.Empty;

                        IApiResult result2 = await _serviceproduct.SaveOrUpdateAsync(producto as Galsavel.Milefen.Core.Domain.Contract.ContractProduct<Guid>);

                        if (result2.IsOk == true)
                        {
                            mensajeResultado = string.Empty;
                        }
                        else
                        {
                            mensajeResultado = result2.Message;
                            break;
                        }
                    }
                }
                else
                {
                    mensajeResultado = "No se ha podido crear el contrato No. " + idContract + ". Por favor verificar los datos del contrato. Error: " + result.Message;
                }

                // An entry is removed from the working model's LstContractsCreate only when the
                // contract and all of its products saved without a message.
                if (string.IsNullOrEmpty(mensajeResultado))
                {
                    contractViewModel.LstContractsCreate.Remove(item);
                }
            }

            // The shared ResultOk is returned; the per-contract messages are not sent back.
            return ResultOk;
        }

        /// <summary>
        /// Inserta los contratos y devuelve los contratos guardados.
        /// </summary>
        private async Task<List<Contract<Guid>>> CreateContracts(List<Contract<Guid>> contratos)
        {
            // Saves each contract under a newly generated ID and then reads them back together.
            // The caller's objects are changed in place, because contratoCopiar is the same
            // reference as item.
            string mensajeResultado = string.Empty;
            Contract<Guid> contratoCopiar;
            List<Guid> listaGuids = new List<Guid>();

            foreach (Contract<Guid> item in contratos)
            {
                contratoCopiar = item;

                var idContract = Guid.NewGuid();
                contratoCopiar.ID = idContract;
                mensajeResultado = string.Empty;

                // Only the save's Message is kept, and it is overwritten on each iteration.
                mensajeResultado = (await _service.SaveOrUpdateAsync(contratoCopiar as Galsavel.Milefen.Core.Domain.Contract.Contract<Guid>)).Message;

                listaGuids.Add(idContract);

            }
            var expr = new ComplexExpression { LogiOperator = Operator.And };
            // The read-back uses Compare.In over the generated ids. Trace: three input contracts
            // give three ids and at most three stored contracts returned.
            expr.AddSimple("ID", (Compare.In, listaGuids));

            var lista = await _service.FindAsync(expr) as List<Contract<Guid>>;

            return lista;

        }
        #endregion

        #region Ajax Calls

        /// <summary>
        /// Crea los bloques del contrato.
        /// </summary>
        /// <param name="contractblock"></param>
        /// <returns></returns>
        private async Task<ContractBlock<Guid>> CreateBlockContract(ContractBlock<Guid> contractblock)
        {
            // The block is saved as a ContractBlockCommand<Guid>. On failure the same block is
            // returned right away; on success UpdBlockContract is awaited first, then the block is
            // returned.
            var save = await _ContractBlockService.SaveOrUpdateAsync(contractblock as ContractBlockCommand<Guid>);
            if (!save.IsOk)
            {
                return await Task.FromResult(contractblock);
            }
            else
            {
                await UpdBlockContract(contractblock);
                return await Task.FromResult(contractblock);
            }
        }

        /// <summary>
        /// Called by CreateBlockContract only after the block save reports IsOk.
        /// </summary>
        private async Task UpdBlockContract(ContractBlock<Guid> contractblock)
        {
        }
        #endregion
    }
}
