namespace Galsavel.Milefen.Core.Domain.Product
{
    /// <summary>
    /// A named variable of a product and its value.
    /// </summary>
    public class ProductVariable<T>
    {
        public virtual T ProductVariableID { get; set; }
        public virtual string ProductVariableName { get; set; }
        public virtual string ProductVariableValue { get; set; }
    }
}
