using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Contract;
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
    }

    public class PurchaseOrderService : IPurchaseOrderService
    {
        private readonly Store _store;

        public PurchaseOrderService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// Purchase orders in a status; an empty status gives every order.
        /// </summary>
        public Task<GridResult<PurchaseOrder<Guid>>> GetListParent(AuditLog auditLog, Guid PurchaseOrderStatusID, GridOptions options = null)
        {
            var rows = _store.All<PurchaseOrder<Guid>>().Where(p => PurchaseOrderStatusID == Guid.Empty || p.PurchaseOrderStatus?.PurchaseOrderStatusID == PurchaseOrderStatusID);
            return Task.FromResult(Store.Grid(rows, options));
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
