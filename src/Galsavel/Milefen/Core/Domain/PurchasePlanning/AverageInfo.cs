namespace Galsavel.Milefen.Core.Domain.PurchasePlanning
{
    /// <summary>
    /// Average consumption for one point of the chart axis.
    /// </summary>
    public class AverageInfo
    {
        public string XAxis { get; set; }
        public decimal Average { get; set; }
    }
}
