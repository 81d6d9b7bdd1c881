/*
 * One address of a supplier, with its purpose, number, city and postal code.
 */
namespace Galsavel.Milefen.Core.Domain.Supplier
{
    /// <summary>
    /// Address of a supplier.
    /// </summary>
    public class SupplierAddress<T>
    {
        public virtual T SupplierAddressID { get; set; }
        public virtual string SupplierAddressDescription { get; set; }
        public virtual Supplier<T> Supplier { get; set; }
        public virtual IFF.AdressPurpose<T> Purpose { get; set; }
        public virtual string AddressNumber { get; set; }
        public virtual IFF.City<T> City { get; set; }
        /// <summary>
        /// There are two principal flags, one overall and one per country, and nothing here limits
        /// a supplier to a single principal address.
        /// </summary>
        public virtual bool SupplierAddressPrincipal { get; set; }
        public virtual bool PrincipalForContry { get; set; }
        public virtual string PostalCode { get; set; }
    }
}
