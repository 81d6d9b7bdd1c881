/*
 * Represents a product line of a contract with its quantity, delivery date and lock state, and the
 * supplier offer it came from.
 */
using System;

namespace Galsavel.Milefen.Core.Domain.Contract
{
    /// <summary>
    /// Product of a contract, taken from an awarded offer.
    /// </summary>
    public class ContractProduct<T>
    {
        public virtual T ContractProductID { get; set; }
        public virtual Contract<T> Contract { get; set; }
        public virtual Product.Product<T> Product { get; set; }
        public virtual int ContractProductQuantity { get; set; }
        public virtual string ContractProductComment { get; set; }
        public virtual DateTime? ContractProductDeliveryDate { get; set; }
        /// <summary>
        /// The lock flag, reason and comment are separate fields, so a reason or comment can be set
        /// without the flag.
        /// </summary>
        public virtual bool ContractProductLock { get; set; }
        public virtual IFF.ContractProductLockReason<T> ContractProductLockReason { get; set; }
        public virtual string ContractProductLockComment { get; set; }
        public virtual Bidding.BiddinOfferSupplier<T> BiddingOfferSupplier { get; set; }
        public virtual string Adjudicado { get; set; }
        /// <summary>
        /// This is a plain int beside ContractProductQuantity, and nothing here keeps it within
        /// that quantity.
        /// </summary>
        public virtual int PurchaseOrderProductQuantity { get; set; }
    }
}
