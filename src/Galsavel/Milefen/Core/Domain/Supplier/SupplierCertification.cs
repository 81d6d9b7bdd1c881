using System;

namespace Galsavel.Milefen.Core.Domain.Supplier
{
    /// <summary>
    /// Certification a supplier holds, with its validity.
    /// </summary>
    public class SupplierCertification<T>
    {
        public virtual T SupplierCertificationID { get; set; }
        public virtual Supplier<T> Supplier { get; set; }
        public virtual IFF.Certification<T> Certification { get; set; }
        public virtual DateTime? SupplierCertificationValidity { get; set; }
    }
}
