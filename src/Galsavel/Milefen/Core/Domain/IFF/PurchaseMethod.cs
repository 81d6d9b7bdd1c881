namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Purchase method of a bidding.
    /// </summary>
    public class PurchaseMethod<T>
    {
        public virtual T PurchaseMethodID { get; set; }
        public virtual string PurchaseMethodName { get; set; }
    }
}
