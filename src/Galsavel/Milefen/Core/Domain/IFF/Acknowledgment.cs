namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Acknowledgment a supplier has received.
    /// </summary>
    public class Acknowledgment<T>
    {
        public virtual T AcknowledgmentID { get; set; }
        public virtual string AcknowledgmentName { get; set; }
    }
}
