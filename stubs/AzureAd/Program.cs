// Stand-in for Azure AD, the Azure AD Graph directory and the Power BI REST API: one small app on
// this machine (https://localhost:5443 by default) that the web app signs in against (OpenID
// Connect), gets app tokens from (ADAL client credentials), reads user names and photos from, and
// lists Power BI reports and embed tokens from. Users come from users.json, reports from powerbi-reports.json, settings from azuread.json.
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;
using Microsoft.Extensions.FileProviders;

namespace AzureAd
{
    public class Program
    {
        public static void Main(string[] args)
        {
            CreateApp(args).Run();
        }

        /// <summary>Builds the app; the address comes from "Urls" (--urls), the HTTPS certificate from
        /// "CertFile" (a pfx with an empty password), by default .certs/localhost.pfx at the repo root.</summary>
        public static WebApplication CreateApp(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            // azuread.json holds the tenant's settings; environment variables and arguments override it.
            builder.Configuration.Sources.Insert(0, new JsonConfigurationSource { Path = "azuread.json", FileProvider = new PhysicalFileProvider(AppContext.BaseDirectory) });
            var certFile = builder.Configuration["CertFile"];
            if (string.IsNullOrEmpty(certFile))
                certFile = FindCert(Directory.GetCurrentDirectory()) ?? FindCert(AppContext.BaseDirectory);
            X509Certificate2 cert = null;
            if (certFile != null)
            {
                cert = X509CertificateLoader.LoadPkcs12FromFile(certFile, "");
                builder.WebHost.ConfigureKestrel(k => k.ConfigureHttpsDefaults(h => h.ServerCertificate = cert));
            }

            var app = builder.Build();
            var data = new Data(builder.Configuration, AppContext.BaseDirectory, cert?.GetRSAPrivateKey());
            // ADAL sends any authority on a host other than Microsoft's to Microsoft's instance
            // discovery first, unless the authority's path starts with /adfs: so the sign-in routes
            // are also served under /adfs ({Instance} = https://localhost:5443/adfs/), and ADAL's
            // token request for such an authority, /adfs/oauth2/token, goes to this tenant.
            app.Use((ctx, next) =>
            {
                if (ctx.Request.Path.StartsWithSegments("/adfs", out var rest))
                    ctx.Request.Path = rest == "/oauth2/token" ? "/" + data.TenantId + rest : rest;
                return next();
            });
            app.UseRouting();
            SignIn.Map(app, data);
            Graph.Map(app, data);
            PowerBI.Map(app, data);
            return app;
        }

        // Looks for .certs/localhost.pfx (written by cert.sh) in the folder and its parents.
        static string FindCert(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                var file = Path.Combine(d.FullName, ".certs", "localhost.pfx");
                if (File.Exists(file))
                    return file;
            }
            return null;
        }
    }
}
