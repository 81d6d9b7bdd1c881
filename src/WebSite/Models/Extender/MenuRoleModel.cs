/*
 * Gives MenuRole<Guid> a web subclass with no annotations and a view model for menus by role.
 * MenuRoleModel only forwards its ID, Menu, visibility flag and Role to the base.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace WebSite.Models.Extender
{
    public class MenuRoleViewModel
    {
        public WebSite.Models.Extender.MenuRoleModel Domain { get; set; }
        /// <summary>
        /// Unlike in the other view models, this list is named Menu instead of ListOptions, so
        /// views must bind to that name.
        /// </summary>
        public IEnumerable<MenuRole<System.Guid>> Menu { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
        public Guid RoleID { get; set; }

    }

    public class MenuRoleModel : MenuRole<Guid>
    {
        public override Guid MenuRoleID { get => base.MenuRoleID; set => base.MenuRoleID = value; }

        public override Menu<Guid> Menu { get => base.Menu; set => base.Menu = value; }
        
        public override bool MenuRoleVisible { get => base.MenuRoleVisible; set => base.MenuRoleVisible = value; }
        
        public override Role<Guid> Role { get => base.Role; set => base.Role = value; }
    }
}
