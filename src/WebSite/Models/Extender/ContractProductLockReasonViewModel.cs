/*
 * Carries the lock reason under edit, the list of existing reasons and a membership role grid for
 * the lock reason screens; each property is null until assigned.
 */
using Galsavel.Milefen.Core.Domain.IFF;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.Core.Domain.Membership;

namespace WebSite.Models.Extender
{
    public class ContractProductLockReasonViewModel
    {
        public ContractProductLockReasonModel Domain { get; set; }

        public IEnumerable<ContractProductLockReason<Guid>> ListOptions { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }
    }
}
