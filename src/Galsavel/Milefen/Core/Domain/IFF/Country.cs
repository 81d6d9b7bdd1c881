namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Country of the geographical catalogue.
    /// </summary>
    public class Country<T>
    {
        public virtual T CountryID { get; set; }
        public virtual string CountryName { get; set; }
    }
}
