/*
 * Groups what an address screen works with: the edited address, an address list, chosen city and
 * purpose identifiers, a membership grid result and a sub-tab visibility flag.
 */
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;

namespace Galsavel.Milefen.UI.WebAdmin.Models.Extender
{
    public class CompanyAddressViewModel
    {
        public CompanyAdressModel Domain { get; set; }
        public Guid CityID { get; set; }
        public IEnumerable<CompanyAdressModel> List { get; set; }
        public Guid PurposeID { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        public bool SubTabVisible { get; set; }
    }
}
