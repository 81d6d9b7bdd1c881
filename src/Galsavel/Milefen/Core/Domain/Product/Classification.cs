namespace Galsavel.Milefen.Core.Domain.Product
{
    /// <summary>
    /// Classification of a product as the offer reader shows it: its code and description.
    /// </summary>
    public class Classification<T>
    {
        public virtual string ExtCode { get; set; }
        public virtual string Description { get; set; }
    }
}
