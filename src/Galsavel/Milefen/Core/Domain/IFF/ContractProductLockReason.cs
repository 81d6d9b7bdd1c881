namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Reason for locking a product of a contract.
    /// </summary>
    public class ContractProductLockReason<T>
    {
        public virtual T ContractProductLockReasonID { get; set; }
        public virtual string ContractProductLockReasonName { get; set; }
    }
}
