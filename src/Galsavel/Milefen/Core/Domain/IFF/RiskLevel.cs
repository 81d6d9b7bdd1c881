namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Risk level with its index.
    /// </summary>
    public class RiskLevel<T>
    {
        public virtual T RiskLevelID { get; set; }
        public virtual string RiskLevelName { get; set; }
        public virtual int RiskLevelIndex { get; set; }
    }
}
