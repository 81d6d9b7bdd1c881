namespace Galsavel.Milefen.Core.Domain.Membership
{
    /// <summary>
    /// Role of the directory; its name matches the role claim of the user.
    /// </summary>
    public class Role<T>
    {
        public virtual T RoleID { get; set; }
        public virtual string RoleName { get; set; }
    }
}
