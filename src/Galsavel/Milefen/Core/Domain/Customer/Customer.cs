/*
 * Holds a customer's name, tax number, sector, state flag and integration mode, with an optional
 * integration URI, and has no logic.
 */
namespace Galsavel.Milefen.Core.Domain.Customer
{
    /// <summary>
    /// Customer a bidding or purchase order is made for.
    /// </summary>
    public class Customer<T>
    {
        public virtual T CustomerID { get; set; }
        public virtual string CustomerName { get; set; }
        public virtual IFF.CorporateSector<T> CorporateSector { get; set; }
        public virtual bool CustomerState { get; set; }
        public virtual string CustomerTINNumber { get; set; }
        public virtual IFF.IntegrationMode<T> IntegrationMode { get; set; }
        /// <summary>
        /// The URI is a free string that is not validated here.
        /// </summary>
        public virtual string CustomerViePlatformIntegrationURI { get; set; }
    }
}
