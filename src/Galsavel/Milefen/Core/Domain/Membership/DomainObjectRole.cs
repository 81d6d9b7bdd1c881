namespace Galsavel.Milefen.Core.Domain.Membership
{
    /// <summary>
    /// Permission of a role on a screen element: whether it is enabled and visible.
    /// </summary>
    public class DomainObjectRole<T>
    {
        public virtual T DomainObjectRoleID { get; set; }
        public virtual bool DomainObjectRoleEnable { get; set; }
        public virtual bool DomainObjectRoleVisible { get; set; }
        public virtual Role<T> Role { get; set; }
        public virtual DomainObject<T> DomainObject { get; set; }
    }
}
