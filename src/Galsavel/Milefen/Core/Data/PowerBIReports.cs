namespace Galsavel.Milefen.Core.Data
{
    /// <summary>
    /// Power BI reports of the workspace; the member name is the report name in Power BI, and
    /// the Reporting page picks one by number.
    /// </summary>
    public enum PowerBIReports
    {
        Dashboard = 0,
        Biddings = 1,
        Contracts = 2
    }
}
