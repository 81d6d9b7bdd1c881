namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Kind of contact (phone, e-mail, ...).
    /// </summary>
    public class ContactType<T>
    {
        public virtual T ContactTypeID { get; set; }
        public virtual string ContactTypeName { get; set; }
    }
}
