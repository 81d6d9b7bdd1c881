/*
 * Drives the web app through the shared web fixture. The fixture hands out HttpClients signed in
 * under a role name (or under none), fetches pages, and exposes the data store and the backend's
 * services. The tests cover the sign-in redirect for anonymous calls, dashboard counters read from
 * the store, a side menu filtered by role, a controller exception that renders the error page and
 * records an Event, and the redirect to AccessDenied for a role that is not allowed. Rows a test
 * adds are removed in finally, so the shared store stays at its seeded state for the rest of the
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Galsavel.Milefen.Core.Infrastructure;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// xUnit does not run tests of one collection in parallel, so these tests can change the shared
    /// store one at a time.
    /// </summary>
    [Collection("web")]
    public class HomeTests
    {
        private readonly WebAppFixture _fixture;

        public HomeTests(WebAppFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task AnonymousRequestIsSentToTheSignInChallenge()
        {
            // With no role the client carries no signed-in user. It also does not follow
            // redirects, which is why the 302 itself can be checked.
            var response = await _fixture.ClientFor(null).GetAsync("/");

            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // The location must begin with SignInUrl followed by a slash and must carry the OAuth2
            // authorize path with a client_id query.
            Assert.StartsWith(_fixture.SignInUrl + "/", response.Headers.Location.ToString());
            Assert.Contains("/oauth2/authorize?client_id=", response.Headers.Location.ToString());
        }

        [Fact]
        public async Task DashboardCountsComeFromTheBackend()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var html = await _fixture.Page(client, "/Home/Index");
            // The expected counts match the seeded data: two open biddings, one closed contract
            // and one pending purchase order.
            Assert.Contains("<span id=\"BiddingOpen\">2</span>", html);
            Assert.Contains("<span id=\"ContractClosed\">1</span>", html);
            Assert.Contains("<span id=\"PurchaseOrderPending\">1</span>", html);

            // Single throws unless exactly one seeded status has BiddingStatusPublish. A bidding
            // with that status should raise the open count from 2 to 3 on the next request.
            var published = _fixture.Store.All<BiddingStatus<Guid>>().Single(s => s.BiddingStatusPublish);
            var added = _fixture.Store.Add(new Bidding<Guid> { BiddingName = "Nueva", BiddingStatus = published });
            try
            {
                html = await _fixture.Page(client, "/Home/Index");
                Assert.Contains("<span id=\"BiddingOpen\">3</span>", html);
            }
            finally
            {
                // Deleting in finally keeps the count at 2 for other tests even if an assertion
                // above fails.
                _fixture.Store.Delete<Bidding<Guid>>(added.BiddingID);
            }
        }

        [Fact]
        public async Task SideMenuShowsTheEntriesOfTheUsersRole()
        {
            var admin = _fixture.Store.All<Role<Guid>>().Single(r => r.RoleName == "DALTETECAdmin");
            var menu = _fixture.Store.Add(new Menu<Guid> { MenuName = "Solo administradores", MenuURL = "/Test/Admin" });
            // Links the new menu only to the admin role, with visibility on.
            var entry = _fixture.Store.Add(new MenuRole<Guid> { Menu = menu, Role = admin, MenuRoleVisible = true });
            try
            {
                var adminPage = await _fixture.Page(_fixture.ClientFor("DALTETECAdmin"), "/");
                var userPage = await _fixture.Page(_fixture.ClientFor("DALTETECUser"), "/");

                Assert.Contains("<a href=\"/Test/Admin\">Solo administradores</a>", adminPage);
                // "Inicio" shows that the user's page did render a menu, so the check below cannot
                // pass merely because the page was empty.
                Assert.Contains("Inicio", userPage);
                Assert.DoesNotContain("Solo administradores", userPage);
            }
            finally
            {
                // The link row goes first, then the menu it points to.
                _fixture.Store.Delete<MenuRole<Guid>>(entry.MenuRoleID);
                _fixture.Store.Delete<Menu<Guid>>(menu.MenuID);
            }
        }

        [Fact]
        public async Task ControllerErrorShowsTheErrorPageAndReachesTheRegistry()
        {
            // A bidding without status makes the dashboard fail while counting open biddings.
            var broken = _fixture.Store.Add(new Bidding<Guid> { BiddingName = "Sin estado" });
            try
            {
                var html = await _fixture.Page(_fixture.ClientFor("DALTETECAdmin"), "/Home/Index");

                Assert.Contains("DALTETEC Notificación de Error", html);
                Assert.Contains("Error in Controller: Object reference not set", html);
                // Resolves the List<Event> registered in the backend and looks for an event with
                // the system name and a message beginning "Error in Controller".
                var events = _fixture.Backend.Services.GetRequiredService<List<Event>>();
                Assert.Contains(events, e => e.System == "DALTETEC" && e.Message.StartsWith("Error in Controller"));
            }
            finally
            {
                _fixture.Store.Delete<Bidding<Guid>>(broken.BiddingID);
            }
        }

        [Fact]
        public async Task UserWithoutAnAllowedRoleIsDenied()
        {
            // "Visitor" is a signed-in role that is outside the roles allowed into the app.
            var client = _fixture.ClientFor("Visitor");

            var response = await client.GetAsync("/");
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
            // Comparing only AbsolutePath ignores the host and any query string on the redirect.
            Assert.Equal("/Home/AccessDenied", response.Headers.Location.AbsolutePath);

            // Follows the redirect by hand with the same client.
            var page = await _fixture.Page(client, response.Headers.Location.ToString());
            Assert.Contains("Acceso denegado", page);
        }
    }
}
