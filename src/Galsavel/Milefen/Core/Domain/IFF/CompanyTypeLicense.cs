namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// License type of a company; its key is TypeLicenseID.
    /// </summary>
    public class CompanyTypeLicense<T>
    {
        public virtual T TypeLicenseID { get; set; }
        public virtual string TypeLicenseName { get; set; }
    }
}
