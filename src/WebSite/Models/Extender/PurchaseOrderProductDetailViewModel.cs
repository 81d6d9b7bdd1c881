/*
 * Carries one delivery and receipt detail of a purchase order product to and from views. The view
 * model wraps the detail being edited with the existing details, the related product and logistic
 * company identifiers, a separate identifier and a grid type string. The model subclass marks its
 * key. Its other overrides are plain pass-throughs with no attributes, so this model adds no
 * labels or limits and any validation comes from the base class.
 */
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class PurchaseOrderProductDetailViewModel
    {
        #region Properties
        public PurchaseOrderProductDetailModel Domain { get; set; }
        public IEnumerable<PurchaseOrderProductDetail<Guid>> ListOptions { get; set; }
        public Guid ProductID { get; set; }
        public Guid Identifier { get; set; }
        /// <summary>
        /// Here LogisticCompany is a Guid, while the property of the same name on the model
        /// subclass is the entity itself. The same name therefore carries an identifier in one
        /// class and an object in the other.
        /// </summary>
        public Guid LogisticCompany { get; set; }
        public string GridType { get; set; }
        #endregion
    }

    public class PurchaseOrderProductDetailModel : PurchaseOrderProductDetail<Guid>
    {
        #region Properties
        [Key()]
        public override Guid PurchaseOrderProductDetailID
        {
            get
            {
                return base.PurchaseOrderProductDetailID;
            }
            set
            {
                base.PurchaseOrderProductDetailID = value;
            }
        }

        /// <summary>
        /// Each of these one-line overrides reads and writes the base member directly. They keep
        /// the full member set visible on the view-facing type without changing behaviour.
        /// </summary>
        public override Galsavel.Milefen.Core.Domain.Bidding.BiddinOfferSupplier<Guid> BiddingOfferSupplier { get => base.BiddingOfferSupplier; set => base.BiddingOfferSupplier = value; }
        public override Galsavel.Milefen.Core.Domain.IFF.LogisticCompany<Guid> LogisticCompany { get => base.LogisticCompany; set => base.LogisticCompany = value; }
        public override bool IsReceived { get => base.IsReceived; set => base.IsReceived = value; }
        public override PurchaseOrderProduct<Guid> PurchaseOrderProduct { get => base.PurchaseOrderProduct; set => base.PurchaseOrderProduct = value; }
        public override string PurchaseOrderProductDeliveryComment { get => base.PurchaseOrderProductDeliveryComment; set => base.PurchaseOrderProductDeliveryComment = value; }
        /// <summary>
        /// The delivery date is a non-nullable DateTime, so a missing form value leaves
        /// DateTime.MinValue. The received date and received quantity below are nullable and stay
        /// null until set, which lets a detail exist before anything is received.
        /// </summary>
        public override DateTime PurchaseOrderProductDeliveryDate { get => base.PurchaseOrderProductDeliveryDate; set => base.PurchaseOrderProductDeliveryDate = value; }
        public override string PurchaseOrderProductDeliveryGuide { get => base.PurchaseOrderProductDeliveryGuide; set => base.PurchaseOrderProductDeliveryGuide = value; }
        public override int PurchaseOrderProductDeliveryQuantity { get => base.PurchaseOrderProductDeliveryQuantity; set => base.PurchaseOrderProductDeliveryQuantity = value; }
        public override int PurchaseOrderProductQuantityAvaliable { get => base.PurchaseOrderProductQuantityAvaliable; set => base.PurchaseOrderProductQuantityAvaliable = value; }
        public override string PurchaseOrderProductReceivedComment { get => base.PurchaseOrderProductReceivedComment; set => base.PurchaseOrderProductReceivedComment = value; }
        public override DateTime? PurchaseOrderProductReceivedDate { get => base.PurchaseOrderProductReceivedDate; set => base.PurchaseOrderProductReceivedDate = value; }
        public override int? PurchaseOrderProductReceivedQuantity { get => base.PurchaseOrderProductReceivedQuantity; set => base.PurchaseOrderProductReceivedQuantity = value; }
        #endregion
    }
}
