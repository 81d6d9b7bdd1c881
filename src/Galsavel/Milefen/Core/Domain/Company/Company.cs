/*
 * Models a company using the platform: its identity and tax number, sector and type, active flag,
 * contract period, licensed user count and an optional external integration URI. Its addresses and
 * contacts are held as lists. The lists have no initializer, so they are null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Galsavel.Milefen.Core.Domain.Company
{
    /// <summary>
    /// Company that uses the platform, with its license and its addresses and contacts.
    /// </summary>
    public class Company<T>
    {
        public virtual T CompanyID { get; set; }
        public virtual string CompanyName { get; set; }
        public virtual string CompanyTINNumber { get; set; }
        public virtual int? CompanyQuantityEmployees { get; set; }
        public virtual IFF.CorporateSector<T> CorporateSector { get; set; }
        public virtual IFF.CompanyType<T> CompanyType { get; set; }
        public virtual bool IsActive { get; set; }
        /// <summary>
        /// Both contract dates are nullable, and nothing here checks that the end date falls after
        /// the start date.
        /// </summary>
        public virtual DateTime? CompanyContractEndDate { get; set; }
        public virtual DateTime? CompanyContractInitialDate { get; set; }
        public virtual int? CompanyNumberLicensedUsers { get; set; }
        public virtual bool CompanyViePlatformIntegration { get; set; }
        /// <summary>
        /// The URI is a string kept apart from the integration flag, and a true flag does not
        /// require it to be set.
        /// </summary>
        public virtual string CompanyViePlatformIntegrationURI { get; set; }
        public virtual IFF.CompanyTypeLicense<T> CompanyTypeLicense { get; set; }
        public virtual List<CompanyAddress<T>> CompanyAddress { get; set; }
        public virtual List<CompanyContact<T>> CompanyContact { get; set; }
    }
}
