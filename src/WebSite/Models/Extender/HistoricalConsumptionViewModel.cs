/*
 * Carries only the DomainObjectRole grid for historical consumption, with no record or list of its
 * own.
 */
using System;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;

namespace WebSite.Models.Extender
{
    public class HistoricalConsumptionViewModel
    {
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }
}
