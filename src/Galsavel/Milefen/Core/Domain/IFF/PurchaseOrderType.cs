namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Kind of purchase order.
    /// </summary>
    public class PurchaseOrderType<T>
    {
        public virtual T PurchaseOrderTypeID { get; set; }
        public virtual string PurchaseOrderTypeName { get; set; }
    }
}
