using Galsavel.Milefen.UI.WebAdmin.Infraestructure;

namespace Galsavel.Milefen.UI.WebAdmin.Helpers
{
    public static class BiddingSystemConstants
    {
        /// <summary>
        /// Power BI workspace of the bidding reports: the one the Power BI settings name.
        /// </summary>
        public static string WorkspaceId => PowerBISingleton._powerBIInfraestructure.powerBISettings.WorkspaceId;
    }
}
