namespace Galsavel.Milefen.Core.Domain.Product
{
    /// <summary>
    /// Product as a supplier offers it: price and quality.
    /// </summary>
    public class ProductSupplierProduct<T>
    {
        public virtual T ProductSupplierProductID { get; set; }
        public virtual decimal Price { get; set; }
        public virtual IFF.ProductQuality<T> ProductQuality { get; set; }
    }
}
