namespace Galsavel.Milefen.Core.Domain.Membership
{
    /// <summary>
    /// Menu entry of a role and whether the role sees it.
    /// </summary>
    public class MenuRole<T>
    {
        public virtual T MenuRoleID { get; set; }
        public virtual Menu<T> Menu { get; set; }
        public virtual bool MenuRoleVisible { get; set; }
        public virtual Role<T> Role { get; set; }
    }
}
