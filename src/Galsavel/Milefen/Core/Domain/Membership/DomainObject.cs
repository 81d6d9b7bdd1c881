namespace Galsavel.Milefen.Core.Domain.Membership
{
    /// <summary>
    /// Element of a screen that a permission applies to.
    /// </summary>
    public class DomainObject<T>
    {
        public virtual T DomainObjectID { get; set; }
        public virtual string DomainObjectName { get; set; }
        public virtual string DomainObjectDescription { get; set; }
        public virtual DomainEntity<T> DomainEntity { get; set; }
    }
}
