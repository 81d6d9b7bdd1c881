namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Purpose of an address (spelled so in the code); its key is PurposeID.
    /// </summary>
    public class AdressPurpose<T>
    {
        public virtual T PurposeID { get; set; }
        public virtual string PurposeName { get; set; }
    }
}
