/*
 * Gathers everything a page for supplier offers on one bidding product needs: the offer being
 * edited, collections of offers and suppliers, and many Guids and flags posted back from the form.
 * The view model itself computes nothing; controllers fill it and read it back. Concurrence data
 * and a lock flag travel alongside the role grid.
 */
#region Usings

using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Domain.Concurrence;
using System;

#endregion

namespace WebSite.Models.Extender
{
    public class BiddingOfferSupplierViewModel
    {
        /// <summary>
        /// ListOptions, BOSList and BiddinOfferSuppliers share one element type but are independent
        /// collections; filling one leaves the others null.
        /// </summary>
        public IEnumerable<BiddinOfferSupplier<System.Guid>> ListOptions { get; set; }
        public BiddingOfferSupplierModel Domain { get; set; }
        public IEnumerable<Supplier<System.Guid>> SupplierList { get; set; }
        public IEnumerable<BiddinOfferSupplier<System.Guid>> BOSList { get; set; }
        /// <summary>
        /// There are exactly three supplier slots, each paired with an awarded option below, so
        /// this model can carry at most three ranked choices at once.
        /// </summary>
        public System.Guid SupplierIDOption1 { get; set; }
        public System.Guid SupplierIDOption2 { get; set; }
        public System.Guid SupplierIDOption3 { get; set; }
        public System.Guid ProductID { get; set; }
        public System.Guid AwardChangeID { get; set; }
        public System.Guid BiddingID { get; set; }
        public System.Guid SupplierID { get; set; }
        public System.Guid RehabilitateReasonID { get; set; }
        public System.Guid AwardedOption1 { get; set; }
        public System.Guid AwardedOption2 { get; set; }
        public System.Guid AwardedOption3 { get; set; }
        /// <summary>
        /// Fecha is a non-nullable DateTime, so when it is not posted it keeps DateTime's default
        /// value rather than null.
        /// </summary>
        public DateTime Fecha { get; set; }
        public System.Guid ContractProductLockReasonID { get; set; }
        public System.Guid BiddingProductID { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShip { get; set; }
        /// <summary>
        /// The concurrence entity and the LockConcurrence flag are set independently; nothing here
        /// ties the flag to whether Concurrence is null.
        /// </summary>
        public Concurrence<System.Guid> Concurrence { get; set; }
        public bool LockConcurrence { get; set; }
        /// <summary>
        /// UserAD is held as a Guid, not as a name string.
        /// </summary>
        public System.Guid UserAD { get; set; }
        public System.Guid AwardChangeReasonID { get; set; }
        public bool Changed { get; set; }
        public bool HasContracts { get; set; }
        /// <summary>
        /// These booleans default to false until a controller sets them.
        /// </summary>
        public bool EnableToEditBiddingStatus { get; set; }
        /// <summary>
        /// Header of the offer reader: code and name of the product and of its class.
        /// </summary>
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string ClassCode { get; set; }
        public string ClassName { get; set; }
        /// <summary>
        /// Offers posted together to be saved one by one.
        /// </summary>
        public IEnumerable<BiddinOfferSupplier<System.Guid>> BiddinOfferSuppliers { get; set; }
    }
}
