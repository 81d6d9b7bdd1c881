/*
 * Holds Azure AD options for ADUserInformation. GetInfoUserAD stores them, and the read-only
 * properties read from them. Every property dereferences _options without a null check, so it
 * throws until GetInfoUserAD has run.
 */
using Microsoft.AspNetCore.Authentication;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public static class InfoUserAD
    {
        static AzureAdOptions _options;

        public static void GetInfoUserAD(AzureAdOptions options)
        {
            _options = options;
        }


        public static string Auth
        {
            // The authority is Instance followed directly by Domain, so Instance must end with a
            // slash.
            get { return _options.Instance + _options.Domain; }

        }

        public static string ClientId
        {
            get { return _options.ClientId; }

        }

        public static string Key
        {
            get { return _options.Key; }

        }
        public static string Resource
        {
            get { return _options.Resource; }

        }

        public static string  Domain
        {
            get { return _options.Domain; }

        }

    }
}
