namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Award position of an offer (first, second, third option ...).
    /// </summary>
    public class AwardedOption<T>
    {
        public virtual T AwardedOptionID { get; set; }
        public virtual string AwardedOptionName { get; set; }
        public virtual int AwardedOptionPosition { get; set; }
        public virtual bool AwardedOptionExtra { get; set; }
    }
}
