namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Criterion used to rank (podium) the offers of a bidding.
    /// </summary>
    public class PodiumCriteria<T>
    {
        public virtual T PodiumCriteriaID { get; set; }
        public virtual string PodiumCriteriaName { get; set; }
    }
}
