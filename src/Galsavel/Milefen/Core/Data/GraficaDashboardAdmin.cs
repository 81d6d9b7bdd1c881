namespace Galsavel.Milefen.Core.Data
{
    /// <summary>
    /// Charts of the administration dashboard.
    /// </summary>
    public enum GraficaDashboardAdmin
    {
        BiddingsByCategory = 0,
        BiddingsByEvaluationStatus = 1,
        PurchaseOrdersBySupplier = 2,
        SuppliersByCategory = 3
    }
}
