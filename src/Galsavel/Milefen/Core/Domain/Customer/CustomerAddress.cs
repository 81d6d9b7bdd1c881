/*
 * Holds one customer address, linking it to the Customer object, a city and a purpose, together
 * with a postal code and two principal flags.
 */
namespace Galsavel.Milefen.Core.Domain.Customer
{
    /// <summary>
    /// Address of a customer.
    /// </summary>
    public class CustomerAddress<T>
    {
        public virtual T CustomerAddressID { get; set; }
        public virtual string CustomerAddressDescription { get; set; }
        public virtual Customer<T> Customer { get; set; }
        public virtual IFF.AdressPurpose<T> Purpose { get; set; }
        public virtual string AddressNumber { get; set; }
        public virtual IFF.City<T> City { get; set; }
        /// <summary>
        /// The two principal flags are set independently, and nothing here limits how many
        /// addresses carry either one.
        /// </summary>
        public virtual bool CustomerAddressPrincipal { get; set; }
        public virtual bool PrincipalForContry { get; set; }
        public virtual string PostalCode { get; set; }
    }
}
