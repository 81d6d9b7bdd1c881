/*
 * These tests run the OpenID Connect sign-in and sign-out round trip with two clients that both
 * have automatic redirects turned off. The site client talks to the in-process app; the plain
 * HttpClient acts as the browser toward the identity provider. Every redirect is followed by hand,
 * so each hop's status and location can be checked. The directory helpers are also checked for
 * names, initials and photos, including the results for an unknown id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Claims;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// Sign-in, sign-out and the directory through the real OpenID Connect flow and ADAL calls
    /// against the sign-in stand-in.
    /// </summary>
    [Collection("web")]
    public class SignInTests
    {
        /// <summary>
        /// Directory user who has a photo.
        /// </summary>
        private static readonly Guid Andrea = Guid.Parse("0b6f3a1e-2c4d-4e8f-9a1b-3c5d7e9f1a01");
        /// <summary>
        /// Directory user without a photo, so UserImage returns null.
        /// </summary>
        private static readonly Guid Carlos = Guid.Parse("1c7a4b2f-3d5e-4f9a-8b2c-4d6e8f0a2b02");
        private readonly WebAppFixture _fixture;

        public SignInTests(WebAppFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task AdminSignsInSeesHomeAndSignsOut()
        {
            var (site, browser) = Clients();
            var response = await SignIn(site, browser, "andrea.gomez@milefen.local");
            var home = WebUtility.HtmlDecode(await response.Content.ReadAsStringAsync());

            Assert.Contains("<span id=\"user-name\">Andrea Gómez Ruiz</span>", home);
            // The home page embeds the signed-in user's photo as a base64 data URI.
            Assert.Contains("data:image/jpge;base64, ", home);
            Assert.Contains("Inicio", home);

            var signOut = await site.GetAsync("/Home/SignOut");
            Assert.Equal(HttpStatusCode.Redirect, signOut.StatusCode);
            // Sign-out redirects to the provider's end-session page, which redirects back to the
            // site's callback, and the callback then redirects to the signed-out page.
            var endSession = await browser.GetAsync(signOut.Headers.Location);
            Assert.Equal(HttpStatusCode.Redirect, endSession.StatusCode);
            var callback = await site.GetAsync(endSession.Headers.Location.PathAndQuery);
            var signedOut = await _fixture.Page(site, callback.Headers.Location.ToString());
            Assert.Contains("Sesión cerrada", signedOut);

            var again = await site.GetAsync("/");
            // Once signed out, the root redirects to the sign-in URL again, showing the session
            // cookie no longer authenticates.
            Assert.StartsWith(_fixture.SignInUrl, again.Headers.Location.ToString());
        }

        [Fact]
        public async Task UserOutsideTheFiveRolesIsDenied()
        {
            var (site, browser) = Clients();
            var response = await SignIn(site, browser, "pedro.invitado@milefen.local");

            // A user without any of the accepted roles still completes sign-in but is redirected
            // to AccessDenied.
            Assert.Equal("/Home/AccessDenied", response.Headers.Location.AbsolutePath);
        }

        [Fact]
        public async Task DirectoryGivesNamesAndPhotos()
        {
            // Reading Server makes the factory build and start the host before the static
            // directory calls run.
            _ = _fixture.Server;
            // An empty principal is enough, because the lookups use the id passed in.
            var user = new ClaimsPrincipal();

            Assert.Equal("Andrea Gómez Ruiz", user.GetADUserNameByID(Andrea));
            Assert.Equal("AG", user.GetADUserNameInitials(Andrea));
            // An unknown id gives a null name but an empty string for the initials.
            Assert.Null(user.GetADUserNameByID(Guid.NewGuid()));
            Assert.Equal("", user.GetADUserNameInitials(Guid.NewGuid()));
            Assert.NotNull(await ADUserInformation.UserImage(Andrea));
            Assert.Null(await ADUserInformation.UserImage(Carlos));
        }

        private (HttpClient site, HttpClient browser) Clients()
        {
            var site = _fixture.CreateClient(new WebApplicationFactoryClientOptions { BaseAddress = new Uri("https://localhost"), AllowAutoRedirect = false });
            var browser = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            return (site, browser);
        }

        /// <summary>
        /// Follows the challenge to the stand-in, picks the user on its page and posts the
        /// id_token back to the site; returns the site's answer to the page it then sends to.
        /// </summary>
        private async Task<HttpResponseMessage> SignIn(HttpClient site, HttpClient browser, string email)
        {
            var challenge = await site.GetAsync("/");
            var picker = await (await browser.GetAsync(challenge.Headers.Location)).Content.ReadAsStringAsync();
            // Picks the one form whose body contains the email; Single throws if none or several
            // match.
            var form = Regex.Matches(picker, "<form method=\"post\" action=\"([^\"]*)\">(.*?)</form>").Single(m => m.Groups[2].Value.Contains(email));
            // The form action may be relative, so it is resolved against the challenge URL.
            var posted = await browser.PostAsync(new Uri(challenge.Headers.Location, WebUtility.HtmlDecode(form.Groups[1].Value)), new FormUrlEncodedContent(Fields(form.Groups[2].Value)));
            var back = await posted.Content.ReadAsStringAsync();
            // The provider answers with an auto-posting form whose action is the site's callback.
            // Only its path and query are used, because the site client has its own base address.
            var callback = Regex.Match(back, "action=\"([^\"]*)\"").Groups[1].Value;
            var response = await site.PostAsync(new Uri(WebUtility.HtmlDecode(callback)).PathAndQuery, new FormUrlEncodedContent(Fields(back)));
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            return await site.GetAsync(response.Headers.Location);
        }

        /// <summary>
        /// The pattern expects type, name and value in that exact order in a self-closing tag.
        /// Names and values are HTML-decoded before posting.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> Fields(string html)
        {
            return Regex.Matches(html, "<input type=\"hidden\" name=\"([^\"]*)\" value=\"([^\"]*)\"/>")
                .Select(m => new KeyValuePair<string, string>(WebUtility.HtmlDecode(m.Groups[1].Value), WebUtility.HtmlDecode(m.Groups[2].Value)));
        }
    }
}
