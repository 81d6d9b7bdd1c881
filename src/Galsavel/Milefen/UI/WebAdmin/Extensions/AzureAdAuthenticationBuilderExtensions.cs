using System;
using Microsoft.AspNetCore.Authentication.OpenIdConnect;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace Microsoft.AspNetCore.Authentication
{
    /// <summary>
    /// The Azure AD settings of one client's configuration section (e.g. AzureAdRenneNo): sign-in
    /// (Instance, TenantId, ClientId, CallbackPath), app-only directory access (Domain, Key, Resource)
    /// and the client's company and Power BI workspace.
    /// </summary>
    public class AzureAdOptions
    {
        public string Instance { get; set; }
        public string Domain { get; set; }
        public string TenantId { get; set; }
        public string ClientId { get; set; }
        public string CallbackPath { get; set; }
        public string Key { get; set; }
        public string Resource { get; set; }
        public string CompanyID { get; set; }
        public string PowerBIWorkspaceID { get; set; }
    }

    public static class AzureAdAuthenticationBuilderExtensions
    {
        /// <summary>
        /// Binds AzureAdOptions and adds OpenID Connect against the authority Instance + TenantId.
        /// Signing in falls back to the default (cookie) scheme.
        /// </summary>
        public static AuthenticationBuilder AddAzureAd(this AuthenticationBuilder builder, Action<AzureAdOptions> configureOptions)
        {
            builder.Services.Configure(configureOptions);
            builder.Services.AddSingleton<IConfigureOptions<OpenIdConnectOptions>, ConfigureAzureOptions>();
            builder.AddOpenIdConnect();
            return builder;
        }

        private class ConfigureAzureOptions : IConfigureNamedOptions<OpenIdConnectOptions>
        {
            private readonly AzureAdOptions _azureOptions;

            public ConfigureAzureOptions(IOptions<AzureAdOptions> azureOptions)
            {
                _azureOptions = azureOptions.Value;
            }

            public void Configure(string name, OpenIdConnectOptions options)
            {
                options.ClientId = _azureOptions.ClientId;
                options.Authority = _azureOptions.Instance + _azureOptions.TenantId;
                options.UseTokenLifetime = true;
                options.CallbackPath = _azureOptions.CallbackPath;
                options.RequireHttpsMetadata = false;
            }

            public void Configure(OpenIdConnectOptions options)
            {
                Configure(Options.DefaultName, options);
            }
        }
    }
}
