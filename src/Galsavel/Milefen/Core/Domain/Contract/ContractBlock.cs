using System;

namespace Galsavel.Milefen.Core.Domain.Contract
{
    /// <summary>
    /// Lock of a contract while contracts are generated from it.
    /// </summary>
    public class ContractBlock<T>
    {
        public virtual T ContractBlockID { get; set; }
        public virtual bool Block { get; set; }
        public virtual Contract<T> Contract { get; set; }
        public virtual Contract<T> ContractParent { get; set; }
        public virtual IFF.GenerateContractReason<T> GenerateContractReason { get; set; }
        public virtual string GenerateContractReasonComment { get; set; }
        public virtual Guid User { get; set; }
    }
}
