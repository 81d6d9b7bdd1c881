namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Product category; the weight takes part in supplier evaluation.
    /// </summary>
    public class Category<T>
    {
        public virtual T CategoryID { get; set; }
        public virtual string CategoryName { get; set; }
        public virtual int CategoryWeight { get; set; }
    }
}
