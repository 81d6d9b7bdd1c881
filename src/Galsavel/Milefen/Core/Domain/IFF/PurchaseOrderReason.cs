namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Reason of a purchase order.
    /// </summary>
    public class PurchaseOrderReason<T>
    {
        public virtual T PurchaseOrderReasonID { get; set; }
        public virtual string PurchaseOrderReasonName { get; set; }
    }
}
