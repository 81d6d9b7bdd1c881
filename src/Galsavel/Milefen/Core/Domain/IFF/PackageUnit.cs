namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Package unit of a product.
    /// </summary>
    public class PackageUnit<T>
    {
        public virtual T PackageUnitID { get; set; }
        public virtual string PackageUnitName { get; set; }
    }
}
