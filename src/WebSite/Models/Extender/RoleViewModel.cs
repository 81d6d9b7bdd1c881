/*
 * Wraps a role for the views together with the existing roles and a membership grid. RoleModel
 * overrides the name and key solely to attach a label, an 80-character limit and the key marker,
 * and forwards storage to Role<Guid>.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using System.ComponentModel.DataAnnotations;
using Galsavel.Milefen.Core.Domain.Membership;

namespace WebSite.Models.Extender
{
    public class RoleViewModel
    {
        public RoleModel Domain { get; set; }
        public IEnumerable<Role<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }

    public class RoleModel : Role<Guid>
    {
        [Display(Name = "Rol: ")]
        [DataType(DataType.Text), StringLength(80)]
        public override string RoleName { get => base.RoleName; set => base.RoleName = value; }

        [Key]
        public override Guid RoleID { get => base.RoleID; set => base.RoleID = value; }
    }
}
