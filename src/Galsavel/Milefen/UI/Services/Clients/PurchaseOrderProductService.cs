/*
 * Client for products on purchase orders: every member forwards an AuditLog and its other
 * arguments unchanged to the same-named IPurchaseOrderProductService operation through the
 * inherited Call helper. Beyond listing by purchase order, Get and Update, it passes loosely typed
 * payloads: a string-keyed dictionary for rejections and a list of XElement items for file loads.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PurchaseOrderProductService : ServiceAgent<IPurchaseOrderProductService>, IPurchaseOrderProductService
    {
        public PurchaseOrderProductService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<PurchaseOrderProduct<Guid>>> GetListParent(AuditLog auditLog, Guid PurchaseOrderID, GridOptions options = null) => Call(c => c.GetListParent(auditLog, PurchaseOrderID, options));

        public Task<PurchaseOrderProduct<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task Update(AuditLog auditLog, PurchaseOrderProduct<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task GetProductsForPurchaseOrder(AuditLog auditLog, Guid SupplierID, Guid ContractID, string email) => Call(c => c.GetProductsForPurchaseOrder(auditLog, SupplierID, ContractID, email));

        /// <summary>
        /// The dictionary is sent as given, and this class does not check which keys or value types
        /// it holds.
        /// </summary>
        public Task RejectPurchaseOrderProducts(AuditLog auditLog, Dictionary<string, object> values) => Call(c => c.RejectPurchaseOrderProducts(auditLog, values));

        /// <summary>
        /// Returns the grid result of the contract operation for the given XElement items and
        /// ContractID.
        /// </summary>
        public Task<GridResult<PurchaseOrderProduct<Guid>>> CargueArchivoAsync(AuditLog auditLog, List<XElement> products, Guid ContractID) => Call(c => c.CargueArchivoAsync(auditLog, products, ContractID));
    }
}
