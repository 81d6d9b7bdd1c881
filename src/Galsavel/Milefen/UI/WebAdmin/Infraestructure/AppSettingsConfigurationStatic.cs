/*
 * Process-wide time-zone value and Azure-deployment flag, kept in static properties that any code
 * can read or set.
 */
namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public static class AppSettingsConfigurationStatic
    {
        public static int TimeZoneValue { get; set; }
        public static bool IsAzureDeploy { get; set; }
    }
}
