/*
 * Carries the data for a certification page: the certification being edited as a
 * CertificationModel, the certifications to list, and a role grid.
 */
#region Usings

using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;

#endregion

namespace WebSite.Models.Extender
{
    public class CertificationViewModel
    {
        public CertificationModel Domain { get; set; }
        public IEnumerable<Certification<System.Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<System.Guid>> MemberShip { get; set; }
    }
}
