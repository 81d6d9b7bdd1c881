/*
 * Holds one company contact value with its contact type and a principal flag; the owner is linked
 * by the Guid CompanyID, while Company's own key is of type T.
 */
using System;

namespace Galsavel.Milefen.Core.Domain.Company
{
    /// <summary>
    /// Contact of the company; CompanyID is the company key.
    /// </summary>
    public class CompanyContact<T>
    {
        public virtual T CompanyContactID { get; set; }
        public virtual string CompanyContactAdress { get; set; }
        public virtual string CompanyContactNumber { get; set; }
        public virtual string CompanyContactDecripcion { get; set; }
        /// <summary>
        /// Nothing here keeps to a single principal contact per company.
        /// </summary>
        public virtual bool CompanyContactPrincipal { get; set; }
        public virtual Guid CompanyID { get; set; }
        public virtual IFF.ContactType<T> ContactType { get; set; }
    }
}
