namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// One criterion of a podium criteria template, with its weight and tie-break flags.
    /// </summary>
    public class TemplatePodiumCriteriaTemplate<T>
    {
        public virtual T TemplatePodiumCriteriaTemplateID { get; set; }
        public virtual PodiumCriteriaTemplate<T> PodiumCriteriaTemplate { get; set; }
        public virtual PodiumCriteria<T> PodiumCriteria { get; set; }
        public virtual decimal TemplatePodiumCriteriaTemplateWeight { get; set; }
        public virtual bool TemplatePodiumCriteriaTemplateFirstUnequal { get; set; }
        public virtual bool TemplatePodiumCriteriaTemplateSecondUnequal { get; set; }
    }
}
