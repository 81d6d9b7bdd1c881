namespace Galsavel.Milefen.Core.Domain.Dashboard
{
    /// <summary>
    /// One value of a dashboard chart: what is counted (its id and name) and the count.
    /// </summary>
    public class Dashboard<T>
    {
        public virtual T DashboardID { get; set; }
        public virtual string DashboardName { get; set; }
        public virtual int DashboardValue { get; set; }
    }
}
