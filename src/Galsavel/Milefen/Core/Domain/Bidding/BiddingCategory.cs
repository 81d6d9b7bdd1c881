namespace Galsavel.Milefen.Core.Domain.Bidding
{
    /// <summary>
    /// Category a bidding belongs to.
    /// </summary>
    public class BiddingCategory<T>
    {
        public virtual T BiddingCategoryID { get; set; }
        public virtual Bidding<T> Bidding { get; set; }
        public virtual IFF.Category<T> Category { get; set; }
    }
}
