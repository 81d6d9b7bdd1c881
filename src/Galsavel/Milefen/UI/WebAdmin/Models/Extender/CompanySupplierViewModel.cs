/*
 * Groups a supplier screen's data: an identifier, the supplier being edited, a membership grid
 * result and a sub-tab visibility flag.
 */
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;

namespace Galsavel.Milefen.UI.WebAdmin.Models.Extender
{
    public class CompanySupplierViewModel
    {
        public Guid Identifier { get; set; }
        public CompanySupplierModel Domain { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        public bool SubTabVisible { get; set; }
    }
}
