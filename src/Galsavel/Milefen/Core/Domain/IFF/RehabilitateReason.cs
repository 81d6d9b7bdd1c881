namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Reason for rehabilitating an offer.
    /// </summary>
    public class RehabilitateReason<T>
    {
        public virtual T RehabilitateReasonID { get; set; }
        public virtual string RehabilitateReasonName { get; set; }
    }
}
