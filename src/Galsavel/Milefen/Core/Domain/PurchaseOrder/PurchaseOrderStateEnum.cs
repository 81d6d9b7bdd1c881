namespace Galsavel.Milefen.Core.Domain.PurchaseOrder
{
    /// <summary>
    /// Purchase order states looked up by name in the Value of a purchase order status.
    /// </summary>
    public enum PurchaseOrderStateEnum
    {
        ApprovedBillsDischarged = 0
    }
}
