namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// How a customer integrates with the platform.
    /// </summary>
    public class IntegrationMode<T>
    {
        public virtual T IntegrationModeID { get; set; }
        public virtual string IntegrationModeName { get; set; }
    }
}
