// Stand-in for the maker's backend: the IPurchaseOrderProductService WCF service, over the in-memory store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class PurchaseOrderProductService : CrudService<PurchaseOrderProduct<Guid>>, IPurchaseOrderProductService
    {
        private readonly List<Event> _events;

        public PurchaseOrderProductService(Store store, List<Event> events) : base(store)
        {
            _events = events;
        }

        /// <summary>
        /// The product lines of a purchase order.
        /// </summary>
        public Task<GridResult<PurchaseOrderProduct<Guid>>> GetListParent(AuditLog auditLog, Guid PurchaseOrderID, GridOptions options = null)
        {
            var rows = Store.All<PurchaseOrderProduct<Guid>>().Where(p => p.PurchaseOrder?.PurchaseOrderID == PurchaseOrderID);
            return Task.FromResult(Store.Grid(rows, options));
        }

        /// <summary>
        /// A line's quantity stays above zero and within the quantity its contract gives.
        /// </summary>
        public override Task Update(AuditLog auditLog, PurchaseOrderProduct<Guid> entity)
        {
            var available = entity.ContractProduct == null ? null : Store.Get<ContractProduct<Guid>>(entity.ContractProduct.ContractProductID);
            if (entity.PurchaseOrderProductQuantity <= 0 || (available != null && entity.PurchaseOrderProductQuantity > available.ContractProductQuantity))
            {
                throw Store.Fault($"La cantidad de {entity.Product?.ProductName} debe estar entre 1 y {available?.ContractProductQuantity}");
            }
            return base.Update(auditLog, entity);
        }

        /// <summary>
        /// Sends the user the products a supplier can be ordered on a contract, as the template
        /// for loading an order's lines; this stand-in has no mail, so the sending goes to the
        /// activity registry.
        /// </summary>
        public Task GetProductsForPurchaseOrder(AuditLog auditLog, Guid SupplierID, Guid ContractID, string email)
        {
            var contract = Store.Get<Contract<Guid>>(ContractID) ?? throw Store.Fault("El contrato no existe");
            var products = Store.All<ContractProduct<Guid>>()
                .Where(p => p.Contract?.ContractID == ContractID)
                .Where(p => SupplierID == Guid.Empty || p.Contract?.Supplier?.SupplierID == SupplierID || p.BiddingOfferSupplier?.BiddingSupplier?.Supplier?.SupplierID == SupplierID)
                .ToList();
            if (products.Count == 0) throw Store.Fault($"El contrato {contract.ContractCode} no tiene productos del proveedor");
            Notify(email, $"Plantilla con {products.Count} productos del contrato {contract.ContractCode} enviada");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Takes a product out of an order (by line or product id) with the justification given;
        /// a cancelled order keeps its lines.
        /// </summary>
        public Task RejectPurchaseOrderProducts(AuditLog auditLog, Dictionary<string, object> values)
        {
            Guid Id(string key) => values.TryGetValue(key, out var v) && Guid.TryParse(Convert.ToString(v), out var g) ? g : Guid.Empty;
            values.TryGetValue("Justification", out var justification);
            if (string.IsNullOrWhiteSpace(Convert.ToString(justification))) throw Store.Fault("Escriba la justificación del rechazo");
            var order = Store.Get<PurchaseOrder<Guid>>(Id("PurchaseOrderID")) ?? throw Store.Fault("La orden de compra no existe");
            if (order.PurchaseOrderStatus?.PurchaseOrderStatusCancel == true) throw Store.Fault($"La orden de compra {order.PurchaseOrderCode} está cancelada");
            var id = Id("PurchaseOrderProductID");
            var line = Store.All<PurchaseOrderProduct<Guid>>()
                .FirstOrDefault(l => l.PurchaseOrder?.PurchaseOrderID == order.PurchaseOrderID && (l.PurchaseOrderProductID == id || l.Product?.ProductID == id))
                ?? throw Store.Fault("El producto no está en la orden de compra");
            Store.Delete<PurchaseOrderProduct<Guid>>(line.PurchaseOrderProductID);
            values.TryGetValue("Makes", out var makes);
            values.TryGetValue("PurchaseOrderName", out var name);
            Notify(auditLog?.UserEmail, $"Producto {line.Product?.ProductSKU} rechazado en la orden {name} por {makes}: {justification}");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Checks the rows of a loaded spreadsheet against the contract: every row's SKU must be a
        /// product of the contract and its quantity within the contract's, or no line comes back;
        /// the rows come back as lines carrying the contract product.
        /// </summary>
        public Task<GridResult<PurchaseOrderProduct<Guid>>> CargueArchivoAsync(AuditLog auditLog, List<XElement> products, Guid ContractID)
        {
            var contractProducts = Store.All<ContractProduct<Guid>>().Where(p => p.Contract?.ContractID == ContractID).ToList();
            var rows = new List<PurchaseOrderProduct<Guid>>();
            foreach (var row in products.SelectMany(x => x.DescendantsAndSelf("PurchaseOrderProduct")))
            {
                var product = contractProducts.FirstOrDefault(p => p.Product?.ProductSKU == (string)row.Attribute("ProductSKU"));
                var quantity = int.TryParse((string)row.Attribute("PurchaseOrderProductQuantity"), out var q) ? q : 0;
                if (product == null || quantity <= 0 || quantity > product.ContractProductQuantity) return Task.FromResult(Store.Grid(new List<PurchaseOrderProduct<Guid>>(), null));
                rows.Add(new PurchaseOrderProduct<Guid>
                {
                    PurchaseOrderProductID = Guid.NewGuid(),
                    Product = product.Product,
                    ContractProduct = product,
                    PurchaseOrderProductQuantity = quantity,
                    PurchaseOrderProductQuantityAvailable = product.ContractProductQuantity,
                    PurchaseOrderProductComment = (string)row.Attribute("PurchaseOrderProductComment"),
                    Identifier = Guid.TryParse((string)row.Attribute("Token"), out var token) ? token : Guid.Empty,
                    IsActive = true
                });
            }
            return Task.FromResult(Store.Grid(rows, null));
        }

        private void Notify(string email, string message)
        {
            lock (_events) _events.Add(new Event { DateEvent = DateTime.Now, Message = $"{message} ({email})", System = "Milefen", Type = TypeEvent.Information });
        }
    }
}
