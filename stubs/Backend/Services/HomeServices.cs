// Stand-in for the maker's backend: the bidding, contract, purchase-order, role, menu and permission WCF services, over the in-memory store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Newtonsoft.Json;

namespace Galsavel.Milefen.Backend.Services
{
    public class BiddingService : IBiddingService
    {
        private readonly Store _store;

        public BiddingService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// Biddings in a status and with a category; an empty id leaves that condition out.
        /// </summary>
        public Task<GridResult<Bidding<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingStatusID, Guid CategoryID, string Value, GridOptions options = null)
        {
            var categories = _store.All<BiddingCategory<Guid>>();
            var rows = _store.All<Bidding<Guid>>()
                .Where(b => BiddingStatusID == Guid.Empty || b.BiddingStatus?.BiddingStatusID == BiddingStatusID)
                .Where(b => CategoryID == Guid.Empty || categories.Any(c => c.Bidding?.BiddingID == b.BiddingID && c.Category?.CategoryID == CategoryID));
            return Task.FromResult(Store.Grid(rows, options));
        }

        /// <summary>
        /// The bidding; its status carries the statuses it may move to (those of a later order).
        /// </summary>
        public Task<Bidding<Guid>> Get(AuditLog auditLog, Guid Id)
        {
            var bidding = _store.Get<Bidding<Guid>>(Id) ?? throw Store.Fault("La licitación no existe");
            if (bidding.BiddingStatus != null)
            {
                bidding.BiddingStatus.BiddingStatusOption = _store.All<BiddingStatus<Guid>>()
                    .Where(s => s.BiddingStatusOrder > bidding.BiddingStatus.BiddingStatusOrder).OrderBy(s => s.BiddingStatusOrder).ToList();
            }
            return Task.FromResult(bidding);
        }

        /// <summary>
        /// The bidding with this id, or else the one with this identifier.
        /// </summary>
        public Task<Bidding<Guid>> GetByIdOptionTwo(AuditLog auditLog, Guid Id)
        {
            var bidding = _store.Get<Bidding<Guid>>(Id) ?? _store.All<Bidding<Guid>>().FirstOrDefault(b => b.Identifier == Id);
            return Task.FromResult(bidding ?? throw Store.Fault("La licitación no existe"));
        }

        /// <summary>
        /// Creates the bidding the user (UserID) drafted: the header kept as work data "Bidding",
        /// with the drafted categories, customers, podium criteria, invited suppliers and products;
        /// the drafts are then cleared. An empty status gives the drafted or else the default one; an empty code the
        /// next consecutive one when the company's setting ConsecutivoAutomaticoSolicitudDeCompra is "1".
        /// </summary>
        public Task<Bidding<Guid>> Add(AuditLog auditLog, Bidding<Guid> entity)
        {
            var drafts = _store.All<BiddingWorkData<Guid>>().Where(w => w.BiddingWorkDataUserID == entity.UserID).ToList();
            List<T> Draft<T>(string name) => drafts.Where(w => w.BiddingWorkDataEntity == name)
                .Select(w => JsonConvert.DeserializeObject<List<T>>(w.BiddingWorkDataValue) ?? new List<T>()).LastOrDefault() ?? new List<T>();
            var header = drafts.LastOrDefault(w => w.BiddingWorkDataEntity == "Bidding");
            if (header == null) throw Store.Fault("Debe guardar la información de la licitación");
            var bidding = JsonConvert.DeserializeObject<Bidding<Guid>>(header.BiddingWorkDataValue);
            if (string.IsNullOrWhiteSpace(bidding.BiddingName)) throw Store.Fault("Debe escribir el nombre de la licitación");
            if (string.IsNullOrEmpty(bidding.BiddingCode))
            {
                var automatic = _store.All<FeatureConfigurationCompany<Guid>>().FirstOrDefault(f => f.Key == "ConsecutivoAutomaticoSolicitudDeCompra");
                if (automatic?.FeatureConfigurationCompanyValue != "1") throw Store.Fault("Debe escribir el código de la licitación");
                var last = _store.All<Bidding<Guid>>().Select(b => int.TryParse((b.BiddingCode ?? "").Replace("LIC-", ""), out var n) ? n : 0).DefaultIfEmpty(0).Max();
                bidding.BiddingCode = "LIC-" + (last + 1).ToString("0000");
            }
            if (_store.All<Bidding<Guid>>().Any(b => b.BiddingCode == bidding.BiddingCode)) throw Store.Fault("Ya existe una licitación con el código " + bidding.BiddingCode);
            var statuses = _store.All<BiddingStatus<Guid>>();
            bidding.BiddingStatus = statuses.FirstOrDefault(s => s.BiddingStatusID == entity.BiddingStatus?.BiddingStatusID) ?? statuses.FirstOrDefault(s => s.BiddingStatusID == bidding.BiddingStatus?.BiddingStatusID) ?? statuses.FirstOrDefault(s => s.BiddingStatusDefault);
            if (bidding.BiddingID == Guid.Empty || _store.Get<Bidding<Guid>>(bidding.BiddingID) != null) bidding.BiddingID = Guid.NewGuid();
            bidding.BiddingCreationDate = DateTime.Now;
            bidding.BiddingCreationUser = entity.UserID;
            bidding.UserID = entity.UserID;
            var added = _store.Add(bidding);
            var reference = new Bidding<Guid> { BiddingID = added.BiddingID };
            foreach (var item in Draft<BiddingCategory<Guid>>("BiddingCategory"))
                _store.Add(new BiddingCategory<Guid> { Bidding = reference, Category = item.Category });
            foreach (var item in Draft<BiddingCustomer<Guid>>("BiddingCustomer"))
                _store.Add(new BiddingCustomer<Guid> { Bidding = reference, Customer = item.Customer });
            foreach (var item in Draft<BiddingPodiumCriteria<Guid>>("BiddingPodiumCriteria"))
                _store.Add(new BiddingPodiumCriteria<Guid> { Bidding = reference, PodiumCriteria = item.PodiumCriteria, BiddingPodiumCriteriaWeight = item.BiddingPodiumCriteriaWeight, BiddingPodiumCriteriaFirstUnequal = item.BiddingPodiumCriteriaFirstUnequal, BiddingPodiumCriteriaSecondUnequal = item.BiddingPodiumCriteriaSecondUnequal });
            foreach (var item in Draft<BiddingSupplier<Guid>>("BiddingSupplier"))
                _store.Add(new BiddingSupplier<Guid> { Bidding = reference, Supplier = item.Supplier });
            var products = _store.All<Product<Guid>>();
            foreach (var item in drafts.Where(w => w.BiddingWorkDataEntity == "BiddingProductIndividual").SelectMany(w => JsonConvert.DeserializeObject<List<BiddingProduct<Guid>>>(w.BiddingWorkDataValue) ?? new List<BiddingProduct<Guid>>()))
            {
                var product = products.FirstOrDefault(p => p.ProductID == item.Product?.ProductID) ?? products.FirstOrDefault(p => p.ProductSKU == item.Product?.ProductSKU);
                if (product == null) continue;
                item.BiddingProductID = Guid.NewGuid();
                item.Bidding = reference;
                item.Product = new Product<Guid> { ProductID = product.ProductID };
                _store.Add(item);
            }
            foreach (var draft in drafts.Where(w => Drafts.Contains(w.BiddingWorkDataEntity))) _store.Delete<BiddingWorkData<Guid>>(draft.BiddingWorkDataID);
            return Get(auditLog, added.BiddingID);
        }

        private static readonly string[] Drafts = { "Bidding", "BiddingCategory", "BiddingCustomer", "BiddingPodiumCriteria", "BiddingSupplier", "BiddingDelete", "BiddingProductIndividual", "BiddingProduct" };

        /// <summary>
        /// Saves the bidding (e.g. its new status); the options listed with its status are not kept.
        /// </summary>
        public Task Update(AuditLog auditLog, Bidding<Guid> entity)
        {
            if (entity.BiddingStatus != null) entity.BiddingStatus.BiddingStatusOption = null;
            _store.Update(entity);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The bidding's products to the export folder (BiddingSystem_&lt;Id&gt;.xlsx), read by the
        /// Power BI charge screen: header in row 1, one product per row, the bidding's code (the
        /// purchase request) in column 9.
        /// </summary>
        public Task ExportBidding(AuditLog auditLog, Guid Id, string email)
        {
            var bidding = _store.Get<Bidding<Guid>>(Id) ?? throw Store.Fault("La licitación no existe");
            var rows = _store.All<BiddingProduct<Guid>>().Where(p => p.Bidding?.BiddingID == Id).Select(p => new object[]
            {
                p.Product?.ProductSKU, p.Product?.ProductName, p.BiddingProductQuantity, p.BiddingProductComment, p.BiddingProductDeliveryDate?.ToString("yyyy-MM-dd"),
                _store.Get<Manufacturer<Guid>>(p.ManufacturerID)?.ManufacturerName, p.ManufacturerRequired ? "SI" : "NO", Id.ToString(), bidding.BiddingCode
            });
            ExcelFiles.Write(ExcelFiles.Export("BiddingSystem_", Id), new object[] { "SKU", "PRODUCTO", "CANTIDAD", "COMENTARIO", "FECHA_ENTREGA", "FABRICANTE", "MARCA_REQUERIDA", "LICITACION", "SOLICITUD" }, rows);
            return Task.CompletedTask;
        }
    }

    public class ContractService : IContractService
    {
        private readonly Store _store;

        public ContractService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// Contracts in a status; an empty status gives every contract.
        /// </summary>
        public Task<GridResult<Contract<Guid>>> GetListParent(AuditLog auditLog, Guid ContractStatusID, GridOptions options = null)
        {
            var rows = _store.All<Contract<Guid>>().Where(c => ContractStatusID == Guid.Empty || c.ContractStatus?.ContractStatusID == ContractStatusID);
            return Task.FromResult(Store.Grid(rows, options));
        }

        public Task<Contract<Guid>> Get(AuditLog auditLog, Guid Id)
        {
            return Task.FromResult(_store.Get<Contract<Guid>>(Id));
        }

        /// <summary>
        /// "ContractsByBidding": the contracts made from a bidding.
        /// </summary>
        public Task<GridResult<Contract<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingID, Guid Id, string Value, GridOptions options = null)
        {
            var rows = _store.All<Contract<Guid>>().Where(c => c.Bidding?.BiddingID == BiddingID);
            return Task.FromResult(Store.Grid(rows, options));
        }

        public Task Update(AuditLog auditLog, Contract<Guid> entity)
        {
            _store.Update(entity);
            return Task.CompletedTask;
        }

        public Task<List<Contract<Guid>>> Add(AuditLog auditLog, List<Contract<Guid>> entity, string email)
        {
            return Create(auditLog, entity);
        }

        /// <summary>
        /// Saves each contract with its products: the supplier's awarded offers in the bidding, or
        /// its offer for the one product an extra contract names (ProductID). A contract with no
        /// code gets the next consecutive one; one marked AutomaticContractAgree is saved agreed.
        /// </summary>
        public Task<List<Contract<Guid>>> Create(AuditLog auditLog, List<Contract<Guid>> entity)
        {
            var agreed = _store.All<ContractStatus<Guid>>().FirstOrDefault(s => s.ContractStatusAgree);
            var saved = new List<Contract<Guid>>();
            foreach (var contract in entity)
            {
                if (string.IsNullOrEmpty(contract.ContractCode)) contract.ContractCode = NextCode();
                if (contract.AutomaticContractAgree && agreed != null) contract.ContractStatus = agreed;
                var added = _store.Add(contract);
                var offers = _store.All<BiddinOfferSupplier<Guid>>()
                    .Where(o => o.BiddingProduct?.Bidding?.BiddingID == added.Bidding?.BiddingID && o.BiddingSupplier?.Supplier?.SupplierID == added.Supplier?.SupplierID)
                    .Where(o => added.ProductID != Guid.Empty ? o.BiddingProduct?.Product?.ProductID == added.ProductID : (o.AwardedOption?.AwardedOptionID ?? Guid.Empty) != Guid.Empty);
                foreach (var offer in offers)
                {
                    _store.Add(new ContractProduct<Guid>
                    {
                        Contract = new Contract<Guid> { ContractID = added.ContractID },
                        Product = offer.BiddingProduct.Product,
                        ContractProductQuantity = offer.Quantity ?? offer.BiddingProduct.BiddingProductQuantity,
                        ContractProductDeliveryDate = offer.BiddingProduct.BiddingProductDeliveryDate,
                        BiddingOfferSupplier = new BiddinOfferSupplier<Guid> { BiddinOfferSupplierID = offer.BiddinOfferSupplierID },
                        Adjudicado = offer.AwardedOption?.AwardedOptionName
                    });
                }
                saved.Add(_store.Get<Contract<Guid>>(added.ContractID));
            }
            return Task.FromResult(saved);
        }

        /// <summary>
        /// One proposed contract (not saved) per supplier awarded in the bidding that has no
        /// contract of it yet, outside cancelled ones.
        /// </summary>
        public Task<GridResult<Contract<Guid>>> GetListParentOption(AuditLog auditLog, Guid BiddingID, GridOptions options = null)
        {
            var bidding = _store.Get<Bidding<Guid>>(BiddingID);
            var contracted = _store.All<Contract<Guid>>()
                .Where(c => c.Bidding?.BiddingID == BiddingID && !(c.ContractStatus?.ContractStatusCancel ?? false))
                .Select(c => c.Supplier?.SupplierID).ToList();
            var rows = _store.All<BiddinOfferSupplier<Guid>>()
                .Where(o => o.BiddingProduct?.Bidding?.BiddingID == BiddingID && (o.AwardedOption?.AwardedOptionID ?? Guid.Empty) != Guid.Empty && o.BiddingSupplier?.Supplier != null)
                .Select(o => o.BiddingSupplier.Supplier)
                .GroupBy(s => s.SupplierID).Select(g => g.First())
                .Where(s => !contracted.Contains(s.SupplierID))
                .Select(s => new Contract<Guid> { Bidding = bidding, Supplier = s, Currency = bidding?.Currency, PaymentMethod = bidding?.PaymentMethod });
            return Task.FromResult(Store.Grid(rows, options));
        }

        private string NextCode()
        {
            var last = _store.All<Contract<Guid>>()
                .Select(c => c.ContractCode != null && c.ContractCode.StartsWith("CON-") && int.TryParse(c.ContractCode.Substring(4), out var n) ? n : 0)
                .DefaultIfEmpty(0).Max();
            return "CON-" + (last + 1).ToString("D4");
        }

        /// <summary>
        /// The contracts a purchase order can be made on: those not cancelled.
        /// </summary>
        public Task<GridResult<Contract<Guid>>> GetContractsforPurchaseOrderCreate(AuditLog auditLog, GridOptions options = null)
        {
            var rows = _store.All<Contract<Guid>>().Where(c => c.ContractStatus?.ContractStatusCancel != true);
            return Task.FromResult(Store.Grid(rows, options));
        }
    }

    public class PurchaseOrderService : IPurchaseOrderService
    {
        private readonly Store _store;
        private readonly List<Event> _events;

        public PurchaseOrderService(Store store, List<Event> events)
        {
            _store = store;
            _events = events;
        }

        /// <summary>
        /// Purchase orders in a status; an empty status gives every order.
        /// </summary>
        public Task<GridResult<PurchaseOrder<Guid>>> GetListParent(AuditLog auditLog, Guid PurchaseOrderStatusID, GridOptions options = null)
        {
            var rows = _store.All<PurchaseOrder<Guid>>().Where(p => PurchaseOrderStatusID == Guid.Empty || p.PurchaseOrderStatus?.PurchaseOrderStatusID == PurchaseOrderStatusID).Select(Fill);
            return Task.FromResult(Store.Grid(rows, options));
        }

        public Task<PurchaseOrder<Guid>> Get(AuditLog auditLog, Guid Id)
        {
            return Task.FromResult(Fill(Find(Id)));
        }

        /// <summary>
        /// The order with its product lines.
        /// </summary>
        public Task<PurchaseOrder<Guid>> GetPurchaseOrderById(AuditLog auditLog, Guid Id)
        {
            var order = Fill(Find(Id));
            order.ListPurchaseOrderProduct = _store.All<PurchaseOrderProduct<Guid>>().Where(l => l.PurchaseOrder?.PurchaseOrderID == Id).ToList();
            foreach (var line in order.ListPurchaseOrderProduct) line.PurchaseOrder = null;
            return Task.FromResult(order);
        }

        /// <summary>
        /// Creates the order on its contract, in the default status unless another is given, with
        /// the lines that carry a quantity (none above the contract's). The code is numbered when
        /// the company's "ConsecutivoAutomaticoOrdenDeCompra" setting is "1" and none is given;
        /// a code another order has is refused.
        /// </summary>
        public Task<PurchaseOrder<Guid>> Add(AuditLog auditLog, PurchaseOrder<Guid> entity)
        {
            var contract = entity.Contract == null ? null : _store.Get<Contract<Guid>>(entity.Contract.ContractID);
            if (contract == null) throw Store.Fault("Seleccione el contrato de la orden de compra");
            var lines = Lines(contract, entity.ListPurchaseOrderProduct);
            if (string.IsNullOrEmpty(entity.PurchaseOrderCode) && _store.All<FeatureConfigurationCompany<Guid>>().Any(f => f.Key == "ConsecutivoAutomaticoOrdenDeCompra" && f.FeatureConfigurationCompanyValue == "1"))
            {
                var codes = _store.All<PurchaseOrder<Guid>>().Select(p => p.PurchaseOrderCode).ToList();
                var next = codes.Count + 1;
                while (codes.Contains($"OC-{next:0000}")) next++;
                entity.PurchaseOrderCode = $"OC-{next:0000}";
            }
            CheckCode(entity);
            if (entity.Supplier == null || entity.Supplier.SupplierID == Guid.Empty) entity.Supplier = contract.Supplier;
            entity.PurchaseOrderStatus ??= _store.All<PurchaseOrderStatus<Guid>>().FirstOrDefault(s => s.PurchaseOrderStatusDefault);
            if (entity.PurchaseOrderDate == default) entity.PurchaseOrderDate = DateTime.Now;
            entity.ListPurchaseOrderProduct = null;
            var order = _store.Add(entity);
            foreach (var line in lines)
            {
                line.PurchaseOrder = new PurchaseOrder<Guid> { PurchaseOrderID = order.PurchaseOrderID };
                _store.Add(line);
            }
            return Task.FromResult(Fill(order));
        }

        /// <summary>
        /// Saves the order. A new status may come as the reference or as PurchaseOrderStatusID; a
        /// cancellation is refused unless the order is still open (default, created, read or
        /// agreed). Members left empty keep their stored value.
        /// </summary>
        public Task Update(AuditLog auditLog, PurchaseOrder<Guid> entity)
        {
            var stored = Find(entity.PurchaseOrderID);
            var current = stored.PurchaseOrderStatus?.PurchaseOrderStatusID ?? Guid.Empty;
            var byReference = entity.PurchaseOrderStatus != null && entity.PurchaseOrderStatus.PurchaseOrderStatusID != current;
            if (!byReference && entity.PurchaseOrderStatusID != Guid.Empty && entity.PurchaseOrderStatusID != current)
            {
                entity.PurchaseOrderStatus = new PurchaseOrderStatus<Guid> { PurchaseOrderStatusID = entity.PurchaseOrderStatusID };
            }
            var status = entity.PurchaseOrderStatus == null ? null : _store.Get<PurchaseOrderStatus<Guid>>(entity.PurchaseOrderStatus.PurchaseOrderStatusID);
            if (status != null && status.PurchaseOrderStatusCancel && status.PurchaseOrderStatusID != current && !Open(stored.PurchaseOrderStatus))
            {
                throw Store.Fault($"La orden de compra {stored.PurchaseOrderCode} no se puede cancelar en estado {stored.PurchaseOrderStatus?.PurchaseOrderStatusName}");
            }
            CheckCode(entity);
            if (entity.PurchaseOrderDate == default) entity.PurchaseOrderDate = stored.PurchaseOrderDate;
            entity.ListPurchaseOrderProduct = null;
            _store.Update(entity);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Confirms the orders the list names (PurchaseOrder elements with a PurchaseOrderID): they
        /// pass to the agreed status with the delivery address and reason given. Only orders in
        /// the default or created status can be confirmed.
        /// </summary>
        public Task ConfirmPurchaseOrder(AuditLog auditLog, List<XElement> PurchaseOrders, Guid AddressID, Guid PurchaseOrderReasonID, string PurchaseOrderReasonComment)
        {
            var orders = PurchaseOrders.SelectMany(x => x.DescendantsAndSelf("PurchaseOrder"))
                .Select(x => Find(Guid.Parse((string)x.Attribute("PurchaseOrderID")))).ToList();
            var pending = orders.FirstOrDefault(o => !(o.PurchaseOrderStatus?.PurchaseOrderStatusDefault == true || o.PurchaseOrderStatus?.PurchaseOrderStatusCreated == true));
            if (pending != null) throw Store.Fault($"La orden de compra {pending.PurchaseOrderCode} no está pendiente de confirmación");
            var agree = _store.All<PurchaseOrderStatus<Guid>>().First(s => s.PurchaseOrderStatusAgree);
            foreach (var order in orders)
            {
                order.PurchaseOrderStatus = agree;
                if (AddressID != Guid.Empty) order.CustomerAddress = new CustomerAddress<Guid> { CustomerAddressID = AddressID };
                if (PurchaseOrderReasonID != Guid.Empty) order.PurchaseOrderReason = new PurchaseOrderReason<Guid> { PurchaseOrderReasonID = PurchaseOrderReasonID };
                order.PurchaseOrderReasonComment = PurchaseOrderReasonComment;
                _store.Update(order);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Creates the orders of a spreadsheet load: the rows are grouped by order name, each SKU
        /// is looked up among the products of the contracts not cancelled (of the supplier the row
        /// names, if any), and each group becomes one order per contract. The outcome is sent to
        /// the user; this stand-in has no mail, so it goes to the activity registry.
        /// </summary>
        public Task CargueArchivo(AuditLog auditLog, List<PurchaseOrderProduct<Guid>> orders, Guid Identifier, string email)
        {
            var products = _store.All<ContractProduct<Guid>>().Where(p => p.Contract?.ContractStatus?.ContractStatusCancel != true).ToList();
            var missing = new List<string>();
            var created = new List<string>();
            foreach (var group in orders.GroupBy(o => o.PurchaseOrder?.PurchaseOrderName ?? ""))
            {
                var matched = new List<(ContractProduct<Guid> Product, PurchaseOrderProduct<Guid> Row)>();
                foreach (var row in group)
                {
                    var supplier = row.PurchaseOrder?.Supplier?.SupplierName;
                    var product = products.FirstOrDefault(p => p.Product?.ProductSKU == row.Product?.ProductSKU
                        && (string.IsNullOrEmpty(supplier) || string.Equals(p.Contract.Supplier?.SupplierName, supplier, StringComparison.OrdinalIgnoreCase)));
                    if (product == null) missing.Add(row.Product?.ProductSKU);
                    else matched.Add((product, row));
                }
                foreach (var byContract in matched.GroupBy(m => m.Product.Contract.ContractID))
                {
                    var first = byContract.First().Row.PurchaseOrder;
                    var reason = _store.All<PurchaseOrderReason<Guid>>().FirstOrDefault(r => string.Equals(r.PurchaseOrderReasonName, first?.PurchaseOrderReason?.PurchaseOrderReasonName, StringComparison.OrdinalIgnoreCase));
                    var address = _store.All<CustomerAddress<Guid>>().FirstOrDefault(a => !string.IsNullOrEmpty(a.AddressNumber) && a.AddressNumber == first?.CustomerAddress?.AddressNumber);
                    var order = Add(auditLog, new PurchaseOrder<Guid>
                    {
                        PurchaseOrderID = Guid.NewGuid(),
                        PurchaseOrderName = group.Key,
                        Contract = byContract.First().Product.Contract,
                        PurchaseOrderReason = reason,
                        PurchaseOrderReasonComment = first?.PurchaseOrderReasonComment,
                        CustomerAddress = address,
                        Identifier = Identifier,
                        ListPurchaseOrderProduct = byContract.Select(m => new PurchaseOrderProduct<Guid>
                        {
                            Product = m.Product.Product,
                            ContractProduct = m.Product,
                            PurchaseOrderProductQuantity = m.Row.PurchaseOrderProductQuantity,
                            PurchaseOrderProductComment = m.Row.PurchaseOrderProductComment
                        }).ToList()
                    }).Result;
                    created.Add(order.PurchaseOrderCode ?? order.PurchaseOrderName);
                }
            }
            Notify(email, $"Carga de órdenes de compra: {created.Count} creadas ({string.Join(", ", created)})"
                + (missing.Count > 0 ? $"; SKU sin contrato vigente: {string.Join(", ", missing)}" : ""));
            if (created.Count == 0) throw Store.Fault("Ningún producto del archivo pertenece a un contrato vigente");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Sends the spreadsheet template for loading orders to the user; this stand-in has no
        /// mail, so the sending goes to the activity registry.
        /// </summary>
        public Task GeneratePurchaseOrderTemplate(AuditLog auditLog, string email)
        {
            if (string.IsNullOrEmpty(email)) throw Store.Fault("El usuario no tiene correo");
            Notify(email, "Plantilla de creación masiva de órdenes de compra enviada");
            return Task.CompletedTask;
        }

        /// <summary>
        /// The lines of a new order: those with a quantity, each a product of the contract and
        /// within its quantity.
        /// </summary>
        private List<PurchaseOrderProduct<Guid>> Lines(Contract<Guid> contract, List<PurchaseOrderProduct<Guid>> lines)
        {
            var products = _store.All<ContractProduct<Guid>>().Where(p => p.Contract?.ContractID == contract.ContractID).ToList();
            var result = new List<PurchaseOrderProduct<Guid>>();
            foreach (var line in (lines ?? new List<PurchaseOrderProduct<Guid>>()).Where(l => l.PurchaseOrderProductQuantity > 0))
            {
                var product = products.FirstOrDefault(p => p.ContractProductID == (line.ContractProduct?.ContractProductID ?? Guid.Empty))
                    ?? products.FirstOrDefault(p => p.Product?.ProductID == (line.Product?.ProductID ?? Guid.Empty));
                if (product == null) throw Store.Fault($"El producto {line.Product?.ProductSKU} no pertenece al contrato {contract.ContractCode}");
                if (line.PurchaseOrderProductQuantity > product.ContractProductQuantity)
                {
                    throw Store.Fault($"La cantidad de {product.Product?.ProductName} supera la del contrato ({product.ContractProductQuantity})");
                }
                result.Add(new PurchaseOrderProduct<Guid>
                {
                    PurchaseOrderProductID = Guid.NewGuid(),
                    Product = new Product<Guid> { ProductID = product.Product.ProductID },
                    ContractProduct = new ContractProduct<Guid> { ContractProductID = product.ContractProductID },
                    PurchaseOrderProductQuantity = line.PurchaseOrderProductQuantity,
                    PurchaseOrderProductQuantityAvailable = product.ContractProductQuantity,
                    PurchaseOrderProductComment = line.PurchaseOrderProductComment,
                    Identifier = line.Identifier,
                    IsActive = true
                });
            }
            if (result.Count == 0) throw Store.Fault("Indique la cantidad de al menos un producto");
            return result;
        }

        private void CheckCode(PurchaseOrder<Guid> entity)
        {
            if (!string.IsNullOrEmpty(entity.PurchaseOrderCode) && _store.All<PurchaseOrder<Guid>>().Any(p => p.PurchaseOrderID != entity.PurchaseOrderID && p.PurchaseOrderCode == entity.PurchaseOrderCode))
            {
                throw Store.Fault($"Ya existe una orden de compra con el código {entity.PurchaseOrderCode}");
            }
        }

        private PurchaseOrder<Guid> Find(Guid id)
        {
            return _store.Get<PurchaseOrder<Guid>>(id) ?? throw Store.Fault("La orden de compra no existe");
        }

        private static bool Open(PurchaseOrderStatus<Guid> status)
        {
            return status == null || status.PurchaseOrderStatusDefault || status.PurchaseOrderStatusCreated || status.PurchaseOrderStatusRead || status.PurchaseOrderStatusAgree;
        }

        /// <summary>
        /// The status id and name a reader looks for beside the status itself.
        /// </summary>
        private static PurchaseOrder<Guid> Fill(PurchaseOrder<Guid> order)
        {
            order.PurchaseOrderStatusID = order.PurchaseOrderStatus?.PurchaseOrderStatusID ?? Guid.Empty;
            order.PurchaseOrderStatusName = order.PurchaseOrderStatus?.PurchaseOrderStatusName;
            return order;
        }

        private void Notify(string email, string message)
        {
            lock (_events) _events.Add(new Event { DateEvent = DateTime.Now, Message = $"{message} ({email})", System = "Milefen", Type = TypeEvent.Information });
        }
    }

    public class RoleService : IRoleService
    {
        private readonly Store _store;

        public RoleService(Store store)
        {
            _store = store;
        }

        public Task<GridResult<Role<Guid>>> GetList(AuditLog auditLog)
        {
            return Task.FromResult(Store.Grid(_store.All<Role<Guid>>(), null));
        }

        public Task<Role<Guid>> Get(AuditLog auditLog, Guid Id)
        {
            return Task.FromResult(_store.Get<Role<Guid>>(Id));
        }

        public Task<GridResult<Role<Guid>>> GetList(AuditLog auditLog, GridOptions options)
        {
            return Task.FromResult(Store.Grid(_store.All<Role<Guid>>(), options));
        }
    }

    public class MenuRoleService : IMenuRoleService
    {
        private readonly Store _store;

        public MenuRoleService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// The visible menu entries of a role.
        /// </summary>
        public Task<List<MenuRole<Guid>>> GetMenuRoleRbyRole(AuditLog auditLog, Guid RoleID)
        {
            return Task.FromResult(_store.All<MenuRole<Guid>>().Where(m => m.Role?.RoleID == RoleID && m.MenuRoleVisible).ToList());
        }

        /// <summary>
        /// The menu entries of a role; with OnlyVisible false, the hidden ones too.
        /// </summary>
        public Task<List<MenuRole<Guid>>> GetMenuRoleRbyRole(AuditLog auditLog, Guid RoleID, bool OnlyVisible, GridOptions options = null)
        {
            var rows = _store.All<MenuRole<Guid>>().Where(m => m.Role?.RoleID == RoleID && (m.MenuRoleVisible || !OnlyVisible));
            return Task.FromResult(Store.Grid(rows, options).Data.ToList());
        }

        public Task Update(AuditLog auditLog, MenuRole<Guid> entity)
        {
            _store.Update(entity);
            return Task.CompletedTask;
        }
    }

    public class DomainObjectRoleService : IDomainObjectRoleService
    {
        private readonly Store _store;

        public DomainObjectRoleService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// The permission rows of a role on the objects of one screen, the domain entity named
        /// after the view.
        /// </summary>
        public Task<GridResult<DomainObjectRole<Guid>>> GetInformation(AuditLog auditLog, string Role, Modulos Modulo, Vistas Vista, GridOptions options = null)
        {
            var rows = _store.All<DomainObjectRole<Guid>>()
                .Where(p => p.Role?.RoleName == Role && p.DomainObject?.DomainEntity?.DomainEntityName == Vista.ToString());
            return Task.FromResult(Store.Grid(rows, options));
        }

        /// <summary>
        /// One row per object of the domain entity: the role's permission row, or a new one
        /// (empty id, visible and enabled) where the role has none yet.
        /// </summary>
        public Task<GridResult<DomainObjectRole<Guid>>> GetDomainObjectRoleRbyRole_View(AuditLog auditLog, Guid RoleID, Guid DomainEntityID, GridOptions options = null)
        {
            var role = _store.Get<Role<Guid>>(RoleID);
            var permissions = _store.All<DomainObjectRole<Guid>>().Where(p => p.Role?.RoleID == RoleID).ToList();
            var rows = _store.All<DomainObject<Guid>>().Where(o => o.DomainEntity?.DomainEntityID == DomainEntityID)
                .Select(o => permissions.FirstOrDefault(p => p.DomainObject?.DomainObjectID == o.DomainObjectID)
                    ?? new DomainObjectRole<Guid> { DomainObjectRoleEnable = true, DomainObjectRoleVisible = true, Role = role, DomainObject = o });
            return Task.FromResult(Store.Grid(rows, options));
        }

        /// <summary>
        /// Saves a permission row; a row with no id yet (from the view above) is added.
        /// </summary>
        public Task Update(AuditLog auditLog, DomainObjectRole<Guid> entity)
        {
            if (entity.DomainObjectRoleID == Guid.Empty) _store.Add(entity);
            else _store.Update(entity);
            return Task.CompletedTask;
        }
    }
}
