/*
 * Records one delivery of a purchase order line and what was received of it. It holds the supplier
 * offer, the logistics company, the delivery guide, and the dates and quantities of both delivery
 * and reception.
 */
using System;
using System.Collections.Generic;

namespace Galsavel.Milefen.Core.Domain.PurchaseOrder
{
    /// <summary>
    /// Delivery and reception of a purchase order line.
    /// </summary>
    public class PurchaseOrderProductDetail<T>
    {
        public virtual T PurchaseOrderProductDetailID { get; set; }
        public virtual Bidding.BiddinOfferSupplier<T> BiddingOfferSupplier { get; set; }
        public virtual IFF.LogisticCompany<T> LogisticCompany { get; set; }
        public virtual bool IsReceived { get; set; }
        public virtual PurchaseOrderProduct<T> PurchaseOrderProduct { get; set; }
        public virtual string PurchaseOrderProductDeliveryComment { get; set; }
        public virtual DateTime PurchaseOrderProductDeliveryDate { get; set; }
        public virtual string PurchaseOrderProductDeliveryGuide { get; set; }
        public virtual int PurchaseOrderProductDeliveryQuantity { get; set; }
        public virtual int PurchaseOrderProductQuantityAvaliable { get; set; }
        public virtual string PurchaseOrderProductReceivedComment { get; set; }
        /// <summary>
        /// The received date and quantity are nullable and can be null, whereas the delivery date
        /// and quantity always hold values.
        /// </summary>
        public virtual DateTime? PurchaseOrderProductReceivedDate { get; set; }
        public virtual int? PurchaseOrderProductReceivedQuantity { get; set; }
        /// <summary>
        /// A detail can hold a list of details of its own type, so these records can nest.
        /// </summary>
        public virtual List<PurchaseOrderProductDetail<T>> ListPurchaseOrderProductDetail { get; set; }
    }
}
