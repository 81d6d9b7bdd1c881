namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Named set of podium criteria.
    /// </summary>
    public class PodiumCriteriaTemplate<T>
    {
        public virtual T PodiumCriteriaTemplateID { get; set; }
        public virtual string PodiumCriteriaTemplateName { get; set; }
    }
}
