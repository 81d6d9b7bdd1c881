/*
 * Carries the corporate sector under edit, the list of existing sectors and a membership role grid
 * for the sector screens; every property is null until assigned.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;

namespace WebSite.Models.Extender
{
    public class CorporateSectorViewModel
    {
        public IEnumerable<CorporateSector<Guid>> ListOptions { get; set; }

        public CorporateSectorModel Domain { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }
}
