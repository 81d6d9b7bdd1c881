namespace Galsavel.Milefen.Core.Domain.Contract
{
    /// <summary>
    /// Kind of contract.
    /// </summary>
    public class ContractType<T>
    {
        public virtual T ContractTypeID { get; set; }
        public virtual string ContractTypeName { get; set; }
    }
}
