/*
 * WCF contract for purchase-order product lines: a GridResult list under one order, a Get and an
 * Update, plus operations that take XML elements or a loosely typed dictionary. Every operation
 * takes an AuditLog first.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Linq;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IPurchaseOrderProductService
    {
        [OperationContract]
        Task<GridResult<PurchaseOrderProduct<Guid>>> GetListParent(AuditLog auditLog, Guid PurchaseOrderID, GridOptions options = null);
        [OperationContract]
        Task<PurchaseOrderProduct<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task Update(AuditLog auditLog, PurchaseOrderProduct<Guid> entity);
        [OperationContract]
        Task GetProductsForPurchaseOrder(AuditLog auditLog, Guid SupplierID, Guid ContractID, string email);
        /// <summary>
        /// Takes its inputs as a string-keyed dictionary of objects, so the caller and the
        /// implementation must agree on the keys and value types.
        /// </summary>
        [OperationContract]
        Task RejectPurchaseOrderProducts(AuditLog auditLog, Dictionary<string, object> values);
        /// <summary>
        /// Accepts products as XElement nodes for one contract and returns a GridResult of
        /// PurchaseOrderProduct.
        /// </summary>
        [OperationContract]
        Task<GridResult<PurchaseOrderProduct<Guid>>> CargueArchivoAsync(AuditLog auditLog, List<XElement> products, Guid ContractID);
    }
}
