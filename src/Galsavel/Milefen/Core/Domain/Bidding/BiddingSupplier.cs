namespace Galsavel.Milefen.Core.Domain.Bidding
{
    /// <summary>
    /// Supplier invited to a bidding.
    /// </summary>
    public class BiddingSupplier<T>
    {
        public virtual T BiddingSupplierID { get; set; }
        public virtual Supplier.Supplier<T> Supplier { get; set; }
        public virtual Bidding<T> Bidding { get; set; }
    }
}
