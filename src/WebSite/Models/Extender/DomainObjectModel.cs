/*
 * Gives DomainObject<Guid> a web-layer subclass and a view model that lists domain objects
 * alongside the DomainObjectRole grid and a RoleID. DomainObjectModel adds no attributes: each
 * override only forwards to the base, so it gets no length checks, labels or Key marker.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WebSite.Models.Extender
{
    public class DomainObjectViewModel
    {
        public WebSite.Models.Extender.DomainObjectModel Domain { get; set; }
        public IEnumerable<DomainObject<System.Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        public Guid RoleID { get; set; }

    }

    public class DomainObjectModel : DomainObject<Guid>
    {     
        public override Guid DomainObjectID { get => base.DomainObjectID; set => base.DomainObjectID = value; }
        public override string DomainObjectDescription { get => base.DomainObjectDescription; set => base.DomainObjectDescription = value; }
        public override string DomainObjectName { get => base.DomainObjectName; set => base.DomainObjectName = value; }

        /// <summary>
        /// This holds the whole parent DomainEntity object rather than its ID.
        /// </summary>
        public override DomainEntity<Guid> DomainEntity { get => base.DomainEntity; set => base.DomainEntity = value; }
    }
}
