/*
 * Describes one purchase order as a data record with no logic. It links a contract, a customer
 * address and a supplier, and holds the order's status, reason, dates and product lines.
 */
using System;
using System.Collections.Generic;

namespace Galsavel.Milefen.Core.Domain.PurchaseOrder
{
    /// <summary>
    /// Purchase order made on a contract for a customer address.
    /// </summary>
    public class PurchaseOrder<T>
    {
        public virtual T PurchaseOrderID { get; set; }
        public virtual string PurchaseOrderName { get; set; }
        public virtual string PurchaseOrderCode { get; set; }
        public virtual PurchaseOrderStatus<T> PurchaseOrderStatus { get; set; }
        public virtual Contract.Contract<T> Contract { get; set; }
        public virtual DateTime PurchaseOrderDate { get; set; }
        public virtual Customer.CustomerAddress<T> CustomerAddress { get; set; }
        public virtual Supplier.Supplier<T> Supplier { get; set; }
        public virtual string URI { get; set; }
        public virtual bool isexcel { get; set; }
        public virtual string PurchaseOrderStatusReason { get; set; }
        public virtual bool IsAward { get; set; }
        public virtual IFF.PurchaseOrderReason<T> PurchaseOrderReason { get; set; }
        public virtual string PurchaseOrderReasonComment { get; set; }
        /// <summary>
        /// The status is held twice: once as the PurchaseOrderStatus reference above and once as
        /// this ID with the name below. Nothing here keeps the two equal.
        /// </summary>
        public virtual Guid PurchaseOrderStatusID { get; set; }
        public virtual string PurchaseOrderStatusName { get; set; }
        /// <summary>
        /// This date is nullable and can stay null, unlike PurchaseOrderDate, which always holds a
        /// value.
        /// </summary>
        public virtual DateTime? PurchaseOrderReceivedDate { get; set; }
        /// <summary>
        /// Each line in this list points back to its order through its own PurchaseOrder member.
        /// </summary>
        public virtual List<PurchaseOrderProduct<T>> ListPurchaseOrderProduct { get; set; }
        public virtual Guid Identifier { get; set; }
    }
}
