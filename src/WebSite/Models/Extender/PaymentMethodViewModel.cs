/*
 * Declares only the payment method view model. Like its sibling view models, it bundles one
 * PaymentMethodModel record for editing, the list of PaymentMethod<Guid> entries and the
 * DomainObjectRole grid.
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
    public class PaymentMethodViewModel
    {
        public Models.Extender.PaymentMethodModel Domain { get; set; }
        public IEnumerable<PaymentMethod<Guid>> ListOptions { get; set; }
        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }
}
