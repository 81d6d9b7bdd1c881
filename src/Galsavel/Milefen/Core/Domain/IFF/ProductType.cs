namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Kind of product.
    /// </summary>
    public class ProductType<T>
    {
        public virtual T ProductTypeID { get; set; }
        public virtual string ProductTypeName { get; set; }
    }
}
