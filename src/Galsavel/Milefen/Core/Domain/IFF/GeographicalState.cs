namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// State or province of a country.
    /// </summary>
    public class GeographicalState<T>
    {
        public virtual T GeographicalStateID { get; set; }
        public virtual string GeographicalStateName { get; set; }
        public virtual Country<T> Country { get; set; }
    }
}
