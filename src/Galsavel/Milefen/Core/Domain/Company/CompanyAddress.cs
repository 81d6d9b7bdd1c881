/*
 * Holds one company address with its city, postal code, purpose and two principal flags; the owner
 * is referenced by the Guid CompanyID, not by an object.
 */
using System;

namespace Galsavel.Milefen.Core.Domain.Company
{
    /// <summary>
    /// Address of the company; CompanyID is the company key.
    /// </summary>
    public class CompanyAddress<T>
    {
        public virtual T CompanyAddressID { get; set; }
        public virtual string AddressNumber { get; set; }
        public virtual string CompanyAddressDescription { get; set; }
        public virtual IFF.City<T> City { get; set; }
        /// <summary>
        /// The two principal flags are independent, and nothing here limits how many addresses
        /// carry them.
        /// </summary>
        public virtual bool CompanyAddressPrincipal { get; set; }
        public virtual Guid CompanyID { get; set; }
        public virtual string PostalCode { get; set; }
        public virtual IFF.AdressPurpose<T> Purpose { get; set; }
        public virtual bool PrincipalForContry { get; set; }
    }
}
