namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// City of a geographical state.
    /// </summary>
    public class City<T>
    {
        public virtual T CityID { get; set; }
        public virtual string CityName { get; set; }
        public virtual GeographicalState<T> GeographicalState { get; set; }
    }
}
