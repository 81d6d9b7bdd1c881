namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Currency with its ISO code.
    /// </summary>
    public class Currency<T>
    {
        public virtual T CurrencyID { get; set; }
        public virtual string CurrencyName { get; set; }
        public virtual string CurrencyCode { get; set; }
    }
}
