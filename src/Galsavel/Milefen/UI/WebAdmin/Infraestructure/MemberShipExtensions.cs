using System;
using System.Linq;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    /// <summary>
    /// Reads the permission rows a view model carries in MemberShip: an object with no row is
    /// visible and enabled.
    /// </summary>
    public static class MemberShipExtensions
    {
        public static bool IsVisible(this GridResult<DomainObjectRole<Guid>> memberShip, string objectName)
        {
            return !(memberShip?.Data ?? Enumerable.Empty<DomainObjectRole<Guid>>())
                .Any(p => p.DomainObject?.DomainObjectName == objectName && !p.DomainObjectRoleVisible);
        }

        public static bool IsEnabled(this GridResult<DomainObjectRole<Guid>> memberShip, string objectName)
        {
            return !(memberShip?.Data ?? Enumerable.Empty<DomainObjectRole<Guid>>())
                .Any(p => p.DomainObject?.DomainObjectName == objectName && !p.DomainObjectRoleEnable);
        }
    }
}
