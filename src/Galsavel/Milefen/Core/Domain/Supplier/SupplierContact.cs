/*
 * A contact entry of a supplier, holding its type, address, number and principal flag.
 */
namespace Galsavel.Milefen.Core.Domain.Supplier
{
    /// <summary>
    /// Contact of a supplier; SupplierID holds the supplier itself.
    /// </summary>
    public class SupplierContact<T>
    {
        public virtual T SupplierContactID { get; set; }
        public virtual string SupplierContactDecripcion { get; set; }
        public virtual Supplier<T> SupplierID { get; set; }
        public virtual IFF.ContactType<T> ContactType { get; set; }
        public virtual string SupplierContactAdress { get; set; }
        public virtual string SupplierContactNumber { get; set; }
        /// <summary>
        /// Nothing here limits a supplier to a single principal contact.
        /// </summary>
        public virtual bool SupplierContactPrincipal { get; set; }
    }
}
