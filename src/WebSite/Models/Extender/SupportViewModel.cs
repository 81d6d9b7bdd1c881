/*
 * Minimal view model for support views, holding only an identifier and a membership grid.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;

namespace WebSite.Models.Extender
{
    public class SupportViewModel
    {
        public Guid Identifier { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }
}
