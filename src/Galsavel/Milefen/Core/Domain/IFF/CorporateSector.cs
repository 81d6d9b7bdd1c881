namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Economic sector of a company or customer.
    /// </summary>
    public class CorporateSector<T>
    {
        public virtual T CorporateSectorID { get; set; }
        public virtual string CorporateSectorName { get; set; }
    }
}
