/*
 * Represents one requested product line of a bidding, with its quantity, delivery date, status and
 * award figures. Besides the object references Bidding, Product and BiddingStatus, it holds flat
 * values such as BiddingID, ProductSKU, ManufacturerIDname and a string form of the delivery date.
 * There is no logic, so the code that fills these fields decides how they relate.
 */
using System;

namespace Galsavel.Milefen.Core.Domain.Bidding
{
    /// <summary>
    /// Product asked for in a bidding, with quantity and delivery date.
    /// </summary>
    public class BiddingProduct<T>
    {
        public virtual T BiddingProductID { get; set; }
        public virtual Bidding<T> Bidding { get; set; }
        public virtual Product.Product<T> Product { get; set; }
        public virtual Guid ManufacturerID { get; set; }
        public virtual bool ManufacturerRequired { get; set; }
        public virtual int BiddingProductQuantity { get; set; }
        public virtual string BiddingProductComment { get; set; }
        public virtual DateTime? BiddingProductDeliveryDate { get; set; }
        public virtual Guid Identifier { get; set; }
        public virtual IFF.BiddingStatus<T> BiddingStatus { get; set; }
        public virtual bool Awarded { get; set; }
        /// <summary>
        /// The awarded, solved and unsolved quantities are plain ints; no rule here ties them to
        /// BiddingProductQuantity or to each other.
        /// </summary>
        public virtual int BiddingProductAwardedQuantity { get; set; }
        public virtual int BiddingProductSolvedQuantity { get; set; }
        public virtual int BiddingProductUnsolvedQuantity { get; set; }
        public virtual string BiddingProductQualityAssurance { get; set; }
        public virtual double BiddingProductEffectiveWages { get; set; }
        public virtual int RowID { get; set; }
        public virtual string ProductSKU { get; set; }
        /// <summary>
        /// BiddingID repeats the key of Bidding as a Guid, so when T is not Guid the two hold
        /// different types.
        /// </summary>
        public virtual Guid BiddingID { get; set; }
        public virtual string ManufacturerIDname { get; set; }
        public virtual string PriceXml { get; set; }
        public virtual double BiddingProductVSPrice { get; set; }
        /// <summary>
        /// This is a string form of BiddingProductDeliveryDate, and the two are not kept in sync
        /// here.
        /// </summary>
        public virtual string BiddingProductDeliveryDateStr { get; set; }
        public virtual Guid SupplierID { get; set; }
    }
}
