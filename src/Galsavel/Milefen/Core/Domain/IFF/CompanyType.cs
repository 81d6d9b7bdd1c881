namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Kind of company; logistic operators get the logistic screens.
    /// </summary>
    public class CompanyType<T>
    {
        public virtual T CompanyTypeID { get; set; }
        public virtual string CompanyTypeName { get; set; }
        public virtual bool CompanyTypeLogisticOperator { get; set; }
    }
}
