namespace Galsavel.Milefen.Core.Domain.Membership
{
    /// <summary>
    /// Entry of the side menu: its text and the address it opens.
    /// </summary>
    public class Menu<T>
    {
        public virtual T MenuID { get; set; }
        public virtual string MenuName { get; set; }
        public virtual string MenuURL { get; set; }
    }
}
