/*
 * Carries the data for a bidding-supplier page: the invitation being edited, the existing
 * invitations, the chosen supplier, bidding and awarded-option Guids, and a role grid.
 */
#region Usings

using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;

#endregion

namespace WebSite.Models.Extender
{
    public class BiddingSupplierViewModel
    {
        public BiddingSupplierModel Domain { get; set; }
        public IEnumerable<BiddingSupplier<System.Guid>> ListOptions { get; set; }
        public System.Guid SupplierID { get; set; }
        public System.Guid BiddingID { get; set; }
        public System.Guid AwardedOptionID { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShip { get; set; }
    }
}
