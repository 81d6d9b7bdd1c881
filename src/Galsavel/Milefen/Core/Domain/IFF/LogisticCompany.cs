/*
 * Holds a logistic company's name, phone, e-mail and tracking URI.
 */
namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Logistic company that delivers purchase orders.
    /// </summary>
    public class LogisticCompany<T>
    {
        public virtual T LogisticCompanyID { get; set; }
        public virtual string LogisticCompanyName { get; set; }
        public virtual string LogisticCompanyPhone { get; set; }
        public virtual string LogisticCompanyEmail { get; set; }
        /// <summary>
        /// The tracking URI is a plain string, and nothing here validates its format.
        /// </summary>
        public virtual string LogisticCompanyTrackingURI { get; set; }
    }
}
