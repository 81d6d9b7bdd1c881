namespace Galsavel.Milefen.Core.Domain.Bidding
{
    /// <summary>
    /// Podium criterion of a bidding, with its weight and tie-break flags.
    /// </summary>
    public class BiddingPodiumCriteria<T>
    {
        public virtual T BiddingPodiumCriteriaID { get; set; }
        public virtual Bidding<T> Bidding { get; set; }
        public virtual IFF.PodiumCriteria<T> PodiumCriteria { get; set; }
        public virtual decimal BiddingPodiumCriteriaWeight { get; set; }
        public virtual bool BiddingPodiumCriteriaFirstUnequal { get; set; }
        public virtual bool BiddingPodiumCriteriaSecondUnequal { get; set; }
    }
}
