/*
 * Groups what a contacts screen works with: the contact being edited, the contact list, the chosen
 * company contact type identifier, a membership grid result and a sub-tab visibility flag.
 */
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;

namespace Galsavel.Milefen.UI.WebAdmin.Models.Extender
{
    public class CompanyContactsViewModel
    {
        public CompanyContactModel Domain { get; set; }
        public Guid ContactTypeIDCompany { get; set; }
        public IEnumerable<CompanyContactModel> List { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        public bool SubTabVisible { get; set; }
    }
}
