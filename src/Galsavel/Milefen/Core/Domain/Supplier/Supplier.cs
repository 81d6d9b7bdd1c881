/*
 * Holds a supplier's identity, tax number, commercial profile, flexibility flags and sales
 * experience. Its contacts and addresses are kept as child lists.
 */
using System;
using System.Collections.Generic;

namespace Galsavel.Milefen.Core.Domain.Supplier
{
    /// <summary>
    /// Supplier with its commercial profile, contacts and addresses.
    /// </summary>
    public class Supplier<T>
    {
        public virtual T SupplierID { get; set; }
        public virtual string SupplierName { get; set; }
        public virtual string SupplierTIN { get; set; }
        /// <summary>
        /// The founding date is nullable, so a supplier can be stored without one.
        /// </summary>
        public virtual DateTime? SupplierFundationDate { get; set; }
        public virtual bool SupplierNegotiableRates { get; set; }
        public virtual bool SupplierDeadlinesFlexibility { get; set; }
        public virtual bool SupplierChangeQuantityFlexibility { get; set; }
        public virtual int SupplierEmployeesNumber { get; set; }
        public virtual IFF.SalesExperience<T> SalesExperience { get; set; }
        public virtual IFF.Acknowledgment<T> Acknowledgment { get; set; }
        public virtual string SupplierTrayectory { get; set; }
        /// <summary>
        /// A SupplierContact points back to its supplier through its SupplierID member, and a
        /// SupplierAddress does so through its Supplier member.
        /// </summary>
        public virtual List<SupplierContact<T>> SupplierContact { get; set; }
        public virtual List<SupplierAddress<T>> SupplierAddress { get; set; }
        public virtual Guid Identifier { get; set; }
        /// <summary>
        /// IsActive and SupplierState are two separate flags, and nothing here sets one from the
        /// other.
        /// </summary>
        public virtual bool IsActive { get; set; }
        public virtual bool SupplierState { get; set; }
    }
}
