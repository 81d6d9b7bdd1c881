/*
 * WCF contract for purchase orders: a status-filtered GridResult list, two Id lookups, Add and
 * Update, and three further operations that return no data. Every operation takes an AuditLog
 * first.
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
    public interface IPurchaseOrderService
    {
        [OperationContract]
        Task<GridResult<PurchaseOrder<Guid>>> GetListParent(AuditLog auditLog, Guid PurchaseOrderStatusID, GridOptions options = null);
        /// <summary>
        /// Published as GetAudit. GetPurchaseOrderById is a separate operation with the same
        /// parameters.
        /// </summary>
        [OperationContract(Name = "GetAudit")]
        Task<PurchaseOrder<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task<PurchaseOrder<Guid>> Add(AuditLog auditLog, PurchaseOrder<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, PurchaseOrder<Guid> entity);
        [OperationContract]
        Task<PurchaseOrder<Guid>> GetPurchaseOrderById(AuditLog auditLog, Guid Id);
        /// <summary>
        /// Takes the orders as XElement nodes plus a single address Id, reason Id and comment that
        /// are shared across the whole list.
        /// </summary>
        [OperationContract]
        Task ConfirmPurchaseOrder(AuditLog auditLog, List<XElement> PurchaseOrders, Guid AddressID, Guid PurchaseOrderReasonID, string PurchaseOrderReasonComment);
        [OperationContract]
        Task CargueArchivo(AuditLog auditLog, List<PurchaseOrderProduct<Guid>> orders, Guid Identifier, string email);
        /// <summary>
        /// Like CargueArchivo, this returns no data; its only input besides the AuditLog is an
        /// email.
        /// </summary>
        [OperationContract]
        Task GeneratePurchaseOrderTemplate(AuditLog auditLog, string email);
    }
}
