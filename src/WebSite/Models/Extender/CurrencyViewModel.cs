/*
 * Carries the currency under edit, the list of currencies and a membership role grid for the
 * currency screens.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;

namespace WebSite.Models.Extender
{
    public class CurrencyViewModel
    {
        public IEnumerable<Currency<Guid>> ListOptions { get; set; }

        public CurrencyModel Domain { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }
}
