namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Reason for changing an award.
    /// </summary>
    public class AwardChangeReason<T>
    {
        public virtual T AwardChangeReasonID { get; set; }
        public virtual string AwardChangeReasonName { get; set; }
    }
}
