namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Payment method; the weight takes part in offer evaluation.
    /// </summary>
    public class PaymentMethod<T>
    {
        public virtual T PaymentMethodID { get; set; }
        public virtual string PaymentMethodName { get; set; }
        public virtual int PaymentMethodWeight { get; set; }
    }
}
