/*
 * Holds one row of the historical consumption spreadsheet exactly as read. Every cell is kept as a
 * string, and Fila holds the row number.
 */
namespace Galsavel.Milefen.Core.Domain.PurchasePlanning
{
    /// <summary>
    /// One row of the historical consumption spreadsheet, as read; Fila is its row number.
    /// </summary>
    public class StructureXLS
    {
        /// <summary>
        /// The birth date arrives as separate day, month and year strings, and nothing here checks
        /// that they form a valid date.
        /// </summary>
        public string BirthDate_Day { get; set; }
        public string BirthDate_Month { get; set; }
        public string BirthDate_Year { get; set; }
        public string Genre { get; set; }
        public string City { get; set; }
        public string Department { get; set; }
        public string EntityCode { get; set; }
        public string EntityName { get; set; }
        public string EntryNum { get; set; }
        /// <summary>
        /// The entry date is split the same way, while HistoricalConsumption keeps it as a single
        /// EntryDate string.
        /// </summary>
        public string Entry_Day { get; set; }
        public string Entry_Month { get; set; }
        public string Entry_Year { get; set; }
        public string DiagnosisCode { get; set; }
        public string DiagnosisName { get; set; }
        public string ProductSKU { get; set; }
        public string ProductName { get; set; }
        public string ProductSKUHomologation { get; set; }
        public string FunctionalUnitCode { get; set; }
        public string FunctionalUnitName { get; set; }
        public string MeasureUnit { get; set; }
        /// <summary>
        /// Quantity stays text here, but HistoricalConsumption holds it as a decimal, so it has to
        /// be parsed when a row is converted.
        /// </summary>
        public string Quantity { get; set; }
        public int Fila { get; set; }
    }
}
