namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Sales tax type with its percentage.
    /// </summary>
    public class TypeSaleTax<T>
    {
        public virtual T TypeSaleTaxID { get; set; }
        public virtual string TypeSaleTaxName { get; set; }
        public virtual decimal? TypeSaleTaxPercent { get; set; }
        public virtual bool TypeSaleTaxState { get; set; }
    }
}
