namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Payment condition of a purchase.
    /// </summary>
    public class PaymentCondition<T>
    {
        public virtual T PaymentConditionID { get; set; }
        public virtual string PaymentConditionName { get; set; }
    }
}
