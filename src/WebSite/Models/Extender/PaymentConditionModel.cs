/*
 * Pairs a payment condition edit model with a view model that holds the list of conditions and the
 * DomainObjectRole grid. PaymentConditionModel forwards both of its overrides to
 * PaymentCondition<Guid>: the name, capped at 80 characters with a Spanish label, and the ID,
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
    public class PaymentConditionViewModel
    {
        public Models.Extender.PaymentConditionModel Domain { get; set; }
        public IEnumerable<PaymentCondition<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }

    public class PaymentConditionModel : PaymentCondition<Guid>
    {
        [StringLength(80)]
        [DataType(DataType.Text)]
        [Display(Name = "Condición de pago: ")]
        public override string PaymentConditionName { get => base.PaymentConditionName; set => base.PaymentConditionName = value; }

        [Key]
        public override Guid PaymentConditionID { get => base.PaymentConditionID; set => base.PaymentConditionID = value; }
    }
}
