namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Quality level of a supplier product.
    /// </summary>
    public class ProductQuality<T>
    {
        public virtual T ProductQualityID { get; set; }
        public virtual string ProductQualityName { get; set; }
    }
}
