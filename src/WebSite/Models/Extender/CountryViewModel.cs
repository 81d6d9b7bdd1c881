/*
 * Carries the country under edit, a list of countries, a membership role grid and an Identifier
 * GUID, which is Guid.Empty unless it is set.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WebSite.Models.Extender
{
    public class CountryViewModel
    {
        public CountryModel Domain { get; set; }

        public IEnumerable<Country<Guid>> ListOptions { get; set; }

        public Guid Identifier { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }
}
