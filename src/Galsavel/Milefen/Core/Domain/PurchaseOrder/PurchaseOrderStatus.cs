namespace Galsavel.Milefen.Core.Domain.PurchaseOrder
{
    /// <summary>
    /// Status of a purchase order; the flags mark the states the screens look for, and Value holds the
    /// state name.
    /// </summary>
    public class PurchaseOrderStatus<T>
    {
        public virtual T PurchaseOrderStatusID { get; set; }
        public virtual string PurchaseOrderStatusName { get; set; }
        public virtual string Value { get; set; }
        public virtual bool PurchaseOrderStatusDefault { get; set; }
        public virtual bool PurchaseOrderStatusCancel { get; set; }
        public virtual bool PurchaseOrderStatusCreated { get; set; }
        public virtual bool PurchaseOrderStatusPartialSended { get; set; }
        public virtual bool PurchaseOrderStatusRead { get; set; }
        public virtual bool PurchaseOrderStatusAgree { get; set; }
        public virtual bool PurchaseOrderStatusCompleted { get; set; }
    }
}
