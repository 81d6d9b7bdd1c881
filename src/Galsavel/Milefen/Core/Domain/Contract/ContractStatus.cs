namespace Galsavel.Milefen.Core.Domain.Contract
{
    /// <summary>
    /// Status of a contract; the flags mark the default, agreed and cancelled states.
    /// </summary>
    public class ContractStatus<T>
    {
        public virtual T ContractStatusID { get; set; }
        public virtual string ContractStatusName { get; set; }
        public virtual bool ContractStatusDefault { get; set; }
        public virtual bool ContractStatusAgree { get; set; }
        public virtual bool ContractStatusCancel { get; set; }
    }
}
