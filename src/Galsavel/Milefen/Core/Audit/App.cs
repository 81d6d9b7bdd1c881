/*
 * Lists the applications an audit entry can name as its source, each with a fixed number;
 * spellings such as MILEFEN and Milefen, or WEB and Web, are separate values.
 */
namespace Galsavel.Milefen.Core.Audit
{
    /// <summary>
    /// Application an audited call comes from.
    /// </summary>
    public enum App
    {
        Admin = 0,
        AdministratorSite = 1,
        Browser = 2,
        DataValidator = 3,
        Default = 4,
        DornetecUiAdmin = 5,
        Galsavel = 6,
        IFF = 7,
        MILEFEN = 8,
        MVC = 9,
        Milefen = 10,
        Milefen_UI_WebAdmin = 11,
        Reports = 12,
        UI = 13,
        WEB = 14,
        WEB_ADMIN = 15,
        Warehouse = 16,
        Web = 17,
        WebAdmin = 18,
        WebBack = 19,
        WebManagement = 20,
        WebSite = 21,
        WebUI = 22,
        /// <summary>
        /// These two break the name order of the members above and take 23 and 24, so 0 to 22 keep
        /// their values.
        /// </summary>
        ApplicationSystemAdministration = 23,
        Intranet = 24
    }
}
