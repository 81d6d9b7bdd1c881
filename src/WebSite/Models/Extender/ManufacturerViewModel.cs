/*
 * Defines the manufacturer edit model and a view model that pairs it with the manufacturer list
 * and the DomainObjectRole grid. ManufacturerModel overrides two members, both forwarding to
 * Manufacturer<Guid>: the name, limited to 80 characters and labelled for display, and the ID,
 * marked as key.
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
    public class ManufacturerViewModel
    {
        public Models.Extender.ManufacturerModel Domain { get; set; }
        public IEnumerable<Manufacturer<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }

    public class ManufacturerModel : Manufacturer<Guid>
    {
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "Fabricante: ")]
        public override string ManufacturerName { get => base.ManufacturerName; set => base.ManufacturerName = value; }

        [Key]
        public override Guid ManufacturerID { get => base.ManufacturerID; set => base.ManufacturerID = value; }
    }
}
