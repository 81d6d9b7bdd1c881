namespace Galsavel.Milefen.Core.Domain.Feature
{
    /// <summary>
    /// Value of a configurable feature for the company (for example "1" for on).
    /// </summary>
    public class FeatureConfigurationCompany<T>
    {
        public virtual T FeatureConfigurationCompanyID { get; set; }
        public virtual string Key { get; set; }
        public virtual string FeatureConfigurationName { get; set; }
        public virtual string FeatureConfigurationDescription { get; set; }
        public virtual string FeatureConfigurationCompanyValue { get; set; }
    }
}
