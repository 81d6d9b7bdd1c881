namespace Galsavel.Milefen.Core.Domain.PurchasePlanning
{
    /// <summary>
    /// Consumption of a product recorded for an entity and a diagnosis on a date.
    /// </summary>
    public class HistoricalConsumption<T>
    {
        public virtual T HistoricalConsumptionID { get; set; }
        public virtual string EntityCode { get; set; }
        public virtual string EntityName { get; set; }
        public virtual string DiagnosisCode { get; set; }
        public virtual string DiagnosisName { get; set; }
        public virtual string ProductSKU { get; set; }
        public virtual decimal Quantity { get; set; }
        public virtual string EntryDate { get; set; }
    }
}
