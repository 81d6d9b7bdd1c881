/*
 * Starts Azurite, the backend and the sign-in app on loopback ports the OS picks, then hosts the
 * web admin site in memory with its settings rewritten to the addresses those apps actually bound.
 * xUnit runs InitializeAsync before any test, and the in-memory site is only built when the first
 * client is created, so ConfigureWebHost already sees the real URLs. A test scheme becomes the
 * default for authentication, so tests choose a role per client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// The backend and sign-in stand-ins on loopback ports and the web site in memory, its
    /// settings pointed at those ports. Requests carrying X-Test-Role are signed in with that role.
    /// </summary>
    public class WebAppFixture : WebApplicationFactory<Galsavel.Milefen.UI.WebAdmin.Program>, IAsyncLifetime
    {
        public WebApplication Backend { get; private set; }
        public string BackendUrl { get; private set; }
        public WebApplication SignIn { get; private set; }
        public string SignInUrl { get; private set; }

        public AzuriteProcess Azurite { get; private set; }

        public async Task InitializeAsync()
        {
            Azurite = await AzuriteProcess.StartAsync();
            // Port 0 lets the OS assign a free port, so parallel runs don't clash; the bound
            // address is only known after StartAsync, hence reading Urls afterwards.
            Backend = Galsavel.Milefen.Backend.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await Backend.StartAsync();
            BackendUrl = Backend.Urls.First();
            SignIn = AzureAd.Program.CreateApp(new[] { "--urls", "https://127.0.0.1:0" });
            await SignIn.StartAsync();
            SignInUrl = SignIn.Urls.First();
        }

        /// <summary>
        /// Dispose shuts the in-memory site first, so it stops calling the backend and sign-in app
        /// before they are stopped, and Azurite goes last.
        /// </summary>
        async Task IAsyncLifetime.DisposeAsync()
        {
            Dispose();
            await Backend.StopAsync();
            await SignIn.StopAsync();
            Azurite.Dispose();
        }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            builder.ConfigureAppConfiguration((context, config) =>
            {
                var settings = config.Build().GetSection("BackendConfig").GetChildren()
                    .ToDictionary(c => "BackendConfig:" + c.Key, c => c.Value.Replace("http://127.0.0.1:5100", BackendUrl));
                settings["RegActivityConfig:FxGetUrlRegActivation"] = BackendUrl + "/api/";
                settings["FileManagerConfig:FxGetUrlFileManager"] = BackendUrl + "/api/";
                settings["AzureAdRenneNo:Instance"] = SignInUrl + "/adfs/";
                settings["AzureAdRenneNo:Resource"] = SignInUrl + "/";
                // Added last, so these values override the same keys from earlier sources.
                config.AddInMemoryCollection(settings);
            });
            builder.ConfigureTestServices(services =>
            {
                services.AddAuthentication().AddScheme<AuthenticationSchemeOptions, TestAuthHandler>(TestAuthHandler.Scheme, null);
                // PostConfigure runs after the site's own authentication setup, so the test scheme
                // wins as the default whatever the site configured.
                services.PostConfigure<AuthenticationOptions>(o => o.DefaultAuthenticateScheme = TestAuthHandler.Scheme);
            });
        }

        public HttpClient ClientFor(string role)
        {
            // Redirects are not followed, so a test sees a redirect to sign-in as the response
            // itself.
            var client = CreateClient(new WebApplicationFactoryClientOptions { AllowAutoRedirect = false });
            // A null role sends no header, so the handler falls back to the site's cookie.
            if (role != null) client.DefaultRequestHeaders.Add(TestAuthHandler.Header, role);
            return client;
        }

        /// <summary>
        /// The page's HTML with entities decoded (Razor encodes accented letters).
        /// </summary>
        public async Task<string> Page(HttpClient client, string url)
        {
            var response = await client.GetAsync(url);
            // A redirect or error fails the test here instead of returning the wrong page.
            Assert.Equal(System.Net.HttpStatusCode.OK, response.StatusCode);
            return System.Net.WebUtility.HtmlDecode(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Resolved from the backend's own container on each access, so tests inspect the same
        /// store the backend serves.
        /// </summary>
        public Galsavel.Milefen.Backend.Store Store => Backend.Services.GetRequiredService<Galsavel.Milefen.Backend.Store>();
    }

    /// <summary>
    /// Signs the request in with the four claims Azure AD gives the site, the role taken from the
    /// X-Test-Role header; without it, the site's own sign-in cookie decides.
    /// </summary>
    public class TestAuthHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        public const string Scheme = "Test";
        public const string Header = "X-Test-Role";
        /// <summary>
        /// Fixed id, so tests can recognise data created by the signed-in user.
        /// </summary>
        public static readonly Guid UserId = Guid.Parse("0c1d8f2a-5b7e-4a61-9f3c-2e4d6a8b0c11");

        public TestAuthHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder) : base(options, logger, encoder)
        {
        }

        protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            // Without the header, the result is whatever the cookie scheme returns, so a
            // cookie-less request stays anonymous.
            if (!Request.Headers.TryGetValue(Header, out var role)) return Context.AuthenticateAsync(CookieAuthenticationDefaults.AuthenticationScheme);
            var identity = new ClaimsIdentity(new[]
            {
                new Claim("http://schemas.microsoft.com/identity/claims/objectidentifier", UserId.ToString()),
                new Claim(ClaimTypes.Email, "tester@milefen.local"),
                new Claim("name", "Tester Milefen"),
                new Claim(ClaimTypes.Role, role.ToString())
            }, Scheme);
            return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), Scheme)));
        }
    }

    /// <summary>
    /// Test classes in the "web" collection share one fixture instance, so the processes start
    /// once.
    /// </summary>
    [CollectionDefinition("web")]
    public class WebCollection : ICollectionFixture<WebAppFixture>
    {
    }
}
