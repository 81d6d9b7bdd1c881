/*
 * Describes a contract with a supplier: its name and code, optional dates, currency, payment
 * method, status with a free-text reason, and the bidding it comes from.
 */
using System;

namespace Galsavel.Milefen.Core.Domain.Contract
{
    /// <summary>
    /// Contract made with a supplier from the awards of a bidding.
    /// </summary>
    public class Contract<T>
    {
        public virtual T ContractID { get; set; }
        public virtual string ContractName { get; set; }
        /// <summary>
        /// Both dates are nullable, and no order between them is checked here.
        /// </summary>
        public virtual DateTime? ContractStartDate { get; set; }
        public virtual DateTime? ContractEndDate { get; set; }
        public virtual IFF.Currency<T> Currency { get; set; }
        public virtual IFF.PaymentMethod<T> PaymentMethod { get; set; }
        public virtual Bidding.Bidding<T> Bidding { get; set; }
        public virtual string ContractCode { get; set; }
        public virtual string ContractComments { get; set; }
        public virtual Supplier.Supplier<T> Supplier { get; set; }
        public virtual ContractStatus<T> ContractStatus { get; set; }
        public virtual string ContractStatusReason { get; set; }
        public virtual bool AutomaticContractAgree { get; set; }
        /// <summary>
        /// ProductID is a single Guid on the contract itself, separate from its ContractProduct
        /// lines.
        /// </summary>
        public virtual Guid ProductID { get; set; }
    }
}
