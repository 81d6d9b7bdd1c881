namespace Galsavel.Milefen.Core.Domain.Supplier
{
    /// <summary>
    /// Formula the suppliers are evaluated with.
    /// </summary>
    public class SupplierFormula
    {
        public string Formulation { get; set; }
    }
}
