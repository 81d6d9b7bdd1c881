namespace Galsavel.Milefen.Core.Domain.Bidding
{
    /// <summary>
    /// Customer a bidding is made for.
    /// </summary>
    public class BiddingCustomer<T>
    {
        public virtual T BiddingCustomerID { get; set; }
        public virtual Customer.Customer<T> Customer { get; set; }
        public virtual Bidding<T> Bidding { get; set; }
    }
}
