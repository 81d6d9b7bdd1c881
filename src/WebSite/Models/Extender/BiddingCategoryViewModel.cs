#region Usings

using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;

#endregion

namespace WebSite.Models.Extender
{
    /// <summary>
    /// Carries one category link of a bidding, the existing links for the grid, and the selected
    /// ids posted back by the form.
    /// </summary>
    public class BiddingCategoryViewModel
    {
        public BiddingCategoryModel Domain { get; set; }
        public IEnumerable<BiddingCategory<System.Guid>> ListOptions { get; set; }
        public System.Guid BiddingID { get; set; }
        public System.Guid CategoryID { get; set; }
        /// <summary>
        /// Per-role grid permissions that decide which actions the category grid offers.
        /// </summary>
        public GridResult<DomainObjectRole<System.Guid>> MemberShip { get; set; }
    }
}
