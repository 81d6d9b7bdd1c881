/*
 * Gathers a contract-product record with the flat ids, product name and SKU, concurrence record
 * and lock flag that a contract-product screen binds, plus contracts to pick from and a membership
 * grid.
 */
using Galsavel.Milefen.Core.Domain.Concurrence;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace WebSite.Models.Extender
{
    public class ContractProductViewModel
    {
        public IEnumerable<Contract<Guid>> ListOptions { get; set; }

        public ContractProductModel Domain { get; set; }

        public Guid ProductID { get; set; }

        public Guid ContractID { get; set; }

        public Guid BiddingID { get; set; }

        public Guid SupplierID { get; set; }

        public Guid Identifier { get; set; }

        public string ProductName { get; set; }

        public string ProductSKU { get; set; }

        public GridResult<DomainObjectRole<Guid>> MemberShip { get; set; }

        /// <summary>
        /// LockConcurrence is a separate field, independent of Concurrence.ConcurrenceLock, so each
        /// must be set on its own.
        /// </summary>
        public Concurrence<Guid> Concurrence { get; set; }

        public bool LockConcurrence { get; set; }

        public Guid UserAD { get; set; }

        /// <summary>
        /// Guid.Empty when no lock reason was chosen.
        /// </summary>
        public Guid ContractProductLockReasonID { get; set; }
    }
}
