/*
 * Carries the data for a bidding-customer page: the link being edited, the links to list, a grid
 * result of domain-object roles, and the customer, bidding and awarded-option Guids sent with the
 * form.
 */
#region Usings

using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;

#endregion

namespace WebSite.Models.Extender
{
    public class BiddingCustomerViewModel
    {
        public BiddingCustomerModel Domain { get; set; }
        public IEnumerable<BiddingCustomer<System.Guid>> ListOptions { get; set; }
        public System.Guid CustomerID { get; set; }
        public System.Guid BiddingID { get; set; }
        public System.Guid AwardedOptionID { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShip { get; set; }
    }
}
