/*
 * Holds one supplier's offer line in a bidding. It ties the invited BiddingSupplier to the
 * BiddingProduct it answers and to the supplier's own catalogue product, and carries award,
 * rehabilitation and award-change details. The class has no logic, and the key type T is left to
 * the code that uses it.
 */
using System;

namespace Galsavel.Milefen.Core.Domain.Bidding
{
    /// <summary>
    /// Offer of an invited supplier for one bidding product (the name is spelled so in the code).
    /// </summary>
    public class BiddinOfferSupplier<T>
    {
        public virtual T BiddinOfferSupplierID { get; set; }
        public virtual BiddingSupplier<T> BiddingSupplier { get; set; }
        public virtual BiddingProduct<T> BiddingProduct { get; set; }
        public virtual Product.ProductSupplierProduct<T> ProductSupplierProduct { get; set; }
        /// <summary>
        /// A null Quantity or Discount means no value was given, which is distinct from zero.
        /// </summary>
        public virtual int? Quantity { get; set; }
        public virtual decimal? Discount { get; set; }
        public virtual IFF.AwardedOption<T> AwardedOption { get; set; }
        public virtual IFF.Manufacturer<T> Manufacturer { get; set; }
        /// <summary>
        /// RehabilitateDate is nullable and set apart from the Rehabilitate flag; nothing here
        /// keeps the two consistent.
        /// </summary>
        public virtual DateTime? RehabilitateDate { get; set; }
        public virtual bool Rehabilitate { get; set; }
        public virtual bool SendNotificationEmail { get; set; }
        public virtual IFF.RehabilitateReason<T> RehabilitateReason { get; set; }
        public virtual string AwardChangeComment { get; set; }
        public virtual IFF.AwardChangeReason<T> AwardChangeReason { get; set; }
        public virtual bool IsActive { get; set; }
        public virtual Product.Product<T> Product { get; set; }
    }
}
