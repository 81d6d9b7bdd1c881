namespace Galsavel.Milefen.Core.Domain.Contract
{
    /// <summary>
    /// A contract joined to a principal contract.
    /// </summary>
    public class JoinContract<T>
    {
        public virtual T JoinContractID { get; set; }
        public virtual Contract<T> Contract_Principal { get; set; }
        public virtual Contract<T> Contract_Join { get; set; }
    }
}
