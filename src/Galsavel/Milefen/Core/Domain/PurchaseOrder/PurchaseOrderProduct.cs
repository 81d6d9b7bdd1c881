/*
 * One product line of a purchase order, tying the ordered product to its contract product together
 * with the ordered and available quantities and the total price.
 */
using System;

namespace Galsavel.Milefen.Core.Domain.PurchaseOrder
{
    /// <summary>
    /// Product line of a purchase order.
    /// </summary>
    public class PurchaseOrderProduct<T>
    {
        public virtual T PurchaseOrderProductID { get; set; }
        /// <summary>
        /// Back reference to the order whose ListPurchaseOrderProduct holds this line.
        /// </summary>
        public virtual PurchaseOrder<T> PurchaseOrder { get; set; }
        public virtual Product.Product<T> Product { get; set; }
        public virtual int PurchaseOrderProductQuantity { get; set; }
        public virtual string PurchaseOrderProductComment { get; set; }
        /// <summary>
        /// Stored apart from the ordered quantity, and nothing here ties the two values together.
        /// </summary>
        public virtual int PurchaseOrderProductQuantityAvailable { get; set; }
        public virtual Contract.ContractProduct<T> ContractProduct { get; set; }
        public virtual decimal TotalPrice { get; set; }
        public virtual Guid Identifier { get; set; }
        public virtual bool IsActive { get; set; }
    }
}
