/*
 * Holds one contact value of a customer with its contact type and a principal flag.
 */
namespace Galsavel.Milefen.Core.Domain.Customer
{
    /// <summary>
    /// Contact of a customer; CustomerID holds the customer itself.
    /// </summary>
    public class CustomerContact<T>
    {
        public virtual T CustomerContactID { get; set; }
        public virtual string CustomerContactDecripcion { get; set; }
        /// <summary>
        /// Despite its name, CustomerID holds a Customer object, not a key; the key itself is
        /// Customer.CustomerID.
        /// </summary>
        public virtual Customer<T> CustomerID { get; set; }
        public virtual IFF.ContactType<T> ContactType { get; set; }
        public virtual string CustomerContactAdress { get; set; }
        public virtual string CustomerContactNumber { get; set; }
        public virtual bool CustomerContactPrincipal { get; set; }
    }
}
