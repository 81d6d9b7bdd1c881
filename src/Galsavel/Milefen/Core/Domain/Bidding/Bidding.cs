/*
 * Describes the header of a bidding: its code and name, private and end-price flags, optional
 * dates, and links to the status, currency, payment and purchase method catalogues. The key is of
 * the generic type T, while the creator, the user and Identifier are always Guids.
 */
using System;

namespace Galsavel.Milefen.Core.Domain.Bidding
{
    /// <summary>
    /// A bidding (tender): header, dates, status and commercial terms.
    /// </summary>
    public class Bidding<T>
    {
        public virtual T BiddingID { get; set; }
        public virtual string BiddingCode { get; set; }
        public virtual string BiddingName { get; set; }
        public virtual bool BiddingIsPrivate { get; set; }
        public virtual bool BiddingHasEndPrice { get; set; }
        public virtual string BiddingComment { get; set; }
        /// <summary>
        /// This is a stored count, not one computed from BiddingProduct rows, so nothing here keeps
        /// it in step with them.
        /// </summary>
        public virtual int? BiddingItemsQuantity { get; set; }
        public virtual DateTime? BiddingStartDate { get; set; }
        public virtual DateTime? BiddingEndDate { get; set; }
        public virtual IFF.BiddingStatus<T> BiddingStatus { get; set; }
        public virtual IFF.Currency<T> Currency { get; set; }
        public virtual IFF.PaymentMethod<T> PaymentMethod { get; set; }
        public virtual IFF.PurchaseMethod<T> PurchaseMethod { get; set; }
        public virtual DateTime? BiddingCreationDate { get; set; }
        public virtual Guid BiddingCreationUser { get; set; }
        public virtual Guid UserID { get; set; }
        /// <summary>
        /// Identifier is a Guid separate from BiddingID, whose type is T.
        /// </summary>
        public virtual Guid Identifier { get; set; }
    }
}
