using System;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;

namespace WebSite.Models.Extender
{
    /// <summary>
    /// Audit settings page: carries only the role grid; the rows are read by the grid.
    /// </summary>
    public class AuditEntityViewModel
    {
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }
}
