namespace Galsavel.Milefen.Core.Domain.Supplier
{
    /// <summary>
    /// Category a supplier sells in.
    /// </summary>
    public class SupplierCategory<T>
    {
        public virtual T SupplierCategoryID { get; set; }
        public virtual Supplier<T> Supplier { get; set; }
        public virtual IFF.Category<T> Category { get; set; }
    }
}
