/*
 * Carries the data for a bidding-product page: the line being edited, product name and SKU for
 * display, the selected Guids and a role grid.
 */
#region Usings

using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;

#endregion

namespace WebSite.Models.Extender
{
    public class BiddingProductViewModel
    {
        /// <summary>
        /// ListOptions holds biddings, not bidding products.
        /// </summary>
        public IEnumerable<Bidding<System.Guid>> ListOptions { get; set; }
        public BiddingProductModel Domain { get; set; }
        public System.Guid ProductID { get; set; }
        public System.Guid BiddingID { get; set; }
        public System.Guid Identifier { get; set; }

        public string ProductName { get; set; }
        public string ProductSKU { get; set; } 
        public GridResult<DomainObjectRole<System.Guid>> MemberShip { get; set; }
    }
}
