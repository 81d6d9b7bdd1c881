/*
 * Pairs a package unit edit model with a view model that holds the list of units and the
 * DomainObjectRole grid. PackageUnitModel forwards to PackageUnit<Guid>, caps the name at 80
 * characters with a Spanish label and marks the ID as key.
 */
using System;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Customer;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace WebSite.Models.Extender
{
    public class PackageUnitViewModel
    {
        public Models.Extender.PackageUnitModel Domain { get; set; }
        public IEnumerable<PackageUnit<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }

    public class PackageUnitModel : PackageUnit<Guid>
    {
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "Unidad de empaque: ")]
        public override string PackageUnitName { get => base.PackageUnitName; set => base.PackageUnitName = value; }

        [Key]
        public override Guid PackageUnitID { get => base.PackageUnitID; set => base.PackageUnitID = value; }
    }
}
