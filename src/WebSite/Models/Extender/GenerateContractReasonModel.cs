/*
 * Defines the edit model for contract-generation reasons and a view model that pairs one record
 * with the list of reasons and the DomainObjectRole grid. The model overrides only two members,
 * both forwarding to GenerateContractReason<Guid>: the name, capped at 80 characters with a
 * Spanish label, and the ID, marked as key.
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
    public class GenerateContractReasonViewModel
    {
        public Models.Extender.GenerateContractReasonModel Domain { get; set; }
        public IEnumerable<GenerateContractReason<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }

    public class GenerateContractReasonModel : GenerateContractReason<Guid>
    {
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "Razón: ")]
        public override string GenerateContractReasonName { get => base.GenerateContractReasonName; set => base.GenerateContractReasonName = value; }

        [Key]
        public override Guid GenerateContractReasonID { get => base.GenerateContractReasonID; set => base.GenerateContractReasonID = value; }
    }

}
