namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Certification a supplier can hold; the weight takes part in supplier evaluation.
    /// </summary>
    public class Certification<T>
    {
        public virtual T CertificationID { get; set; }
        public virtual string CertificationName { get; set; }
        public virtual int CertificationWeight { get; set; }
    }
}
