namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Sales experience range of a supplier.
    /// </summary>
    public class SalesExperience<T>
    {
        public virtual T SalesExperienceID { get; set; }
        public virtual string SalesExperienceName { get; set; }
    }
}
