/*
 * Provides the web model and view model for DomainObjectRole<Guid> records, which link a Role to a
 * DomainObject and carry enable and visible flags. The model's overrides only forward to the base
 * and add no attributes. Unlike its sibling view models, this one has a GridResult as its
 * ListOptions instead of a plain sequence, and it carries both a RoleID and a DomainEntityID.
 */
using System;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WebSite.Models.Extender
{
    public class DomainObjectRoleViewModel
    {
        public WebSite.Models.Extender.DomainObjectRoleModel Domain { get; set; }
        public GridResult<DomainObjectRole<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        public Guid RoleID { get; set; }
        public Guid DomainEntityID { get; set; }

    }

    public class DomainObjectRoleModel : DomainObjectRole<Guid>
    {
        public override Guid DomainObjectRoleID { get => base.DomainObjectRoleID; set => base.DomainObjectRoleID = value; }
        public override bool DomainObjectRoleEnable { get => base.DomainObjectRoleEnable; set => base.DomainObjectRoleEnable = value; }
        public override bool DomainObjectRoleVisible { get => base.DomainObjectRoleVisible; set => base.DomainObjectRoleVisible = value; }

        public override Role<Guid> Role { get => base.Role; set => base.Role = value; }

        public override DomainObject<Guid> DomainObject { get => base.DomainObject; set => base.DomainObject = value; }

    }
}
