namespace Galsavel.Milefen.Core.Domain.PurchasePlanning
{
    /// <summary>
    /// Product of a purchase plan.
    /// </summary>
    public class PurchasePlanningProduct<T>
    {
        public virtual T PurchasePlanningProductID { get; set; }
        public virtual Product.Product<T> Product { get; set; }
        public virtual bool Error { get; set; }
    }
}
