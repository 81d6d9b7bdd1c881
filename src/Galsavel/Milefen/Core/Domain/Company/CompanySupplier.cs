namespace Galsavel.Milefen.Core.Domain.Company
{
    /// <summary>
    /// Supplier the company works with, and whether that relation is active.
    /// </summary>
    public class CompanySupplier<T>
    {
        public virtual T CompanySupplierID { get; set; }
        public virtual bool CompanySupplierState { get; set; }
        public virtual Supplier.Supplier<T> Supplier { get; set; }
    }
}
