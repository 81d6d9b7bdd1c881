namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Reason for generating a contract.
    /// </summary>
    public class GenerateContractReason<T>
    {
        public virtual T GenerateContractReasonID { get; set; }
        public virtual string GenerateContractReasonName { get; set; }
    }
}
