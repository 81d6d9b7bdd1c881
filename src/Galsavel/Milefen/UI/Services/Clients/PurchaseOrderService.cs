/*
 * Client for purchase orders: every member passes an AuditLog plus its own arguments unchanged to
 * the same-named IPurchaseOrderService operation through the inherited Call helper. Alongside
 * listing by status, Get, Add and Update, it forwards order confirmations given as XElement items,
 * a file load of PurchaseOrderProduct entries and a template request keyed by email.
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
    public class PurchaseOrderService : ServiceAgent<IPurchaseOrderService>, IPurchaseOrderService
    {
        public PurchaseOrderService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<PurchaseOrder<Guid>>> GetListParent(AuditLog auditLog, Guid PurchaseOrderStatusID, GridOptions options = null) => Call(c => c.GetListParent(auditLog, PurchaseOrderStatusID, options));

        /// <summary>
        /// Get and GetPurchaseOrderById share a signature but call different contract operations,
        /// so the one a caller picks decides which operation runs.
        /// </summary>
        public Task<PurchaseOrder<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task<PurchaseOrder<Guid>> Add(AuditLog auditLog, PurchaseOrder<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, PurchaseOrder<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task<PurchaseOrder<Guid>> GetPurchaseOrderById(AuditLog auditLog, Guid Id) => Call(c => c.GetPurchaseOrderById(auditLog, Id));

        /// <summary>
        /// The address, reason identifier and reason comment are forwarded as given, with no check
        /// here that the comment is present.
        /// </summary>
        public Task ConfirmPurchaseOrder(AuditLog auditLog, List<XElement> PurchaseOrders, Guid AddressID, Guid PurchaseOrderReasonID, string PurchaseOrderReasonComment) => Call(c => c.ConfirmPurchaseOrder(auditLog, PurchaseOrders, AddressID, PurchaseOrderReasonID, PurchaseOrderReasonComment));

        public Task CargueArchivo(AuditLog auditLog, List<PurchaseOrderProduct<Guid>> orders, Guid Identifier, string email) => Call(c => c.CargueArchivo(auditLog, orders, Identifier, email));

        public Task GeneratePurchaseOrderTemplate(AuditLog auditLog, string email) => Call(c => c.GeneratePurchaseOrderTemplate(auditLog, email));
    }
}
