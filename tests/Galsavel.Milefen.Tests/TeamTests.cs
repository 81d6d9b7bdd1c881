/*
 * These tests exercise team and member maintenance through the TeamSystem and TeamMember
 * controllers. Requests go out through the PostJson and Grid helpers brought in with using static
 * from CustomerTests, and results are checked both in the responses and in the fixture's store.
 * Create-then-update tests reuse the id returned by the first post, then delete what they added in
 * a finally block. The coordinator client sees a member screen without its delete link, and the
 * admin client sees it with one.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Team;
using Newtonsoft.Json.Linq;
using Xunit;
using static Galsavel.Milefen.Tests.CustomerTests;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// Teams and their members through the TeamSystem and TeamMember screens.
    /// </summary>
    [Collection("web")]
    public class TeamTests
    {
        /// <summary>
        /// Seeded team that already has members.
        /// </summary>
        private static readonly Guid Purchases = Guid.Parse("00080023-0000-4000-8000-000000000001");
        /// <summary>
        /// Team function id used when a member is first created.
        /// </summary>
        private static readonly Guid Evaluator = Guid.Parse("00080017-0000-4000-8000-000000000001");
        /// <summary>
        /// Team function id whose option text is Aprobador, used when a member is updated.
        /// </summary>
        private static readonly Guid Approver = Guid.Parse("00080017-0000-4000-8000-000000000002");
        private readonly WebAppFixture _fixture;

        public TeamTests(WebAppFixture fixture)
        {
            _fixture = fixture;
        }

        [Theory]
        [InlineData("/TeamSystem/TeamPost")]
        [InlineData("/TeamSystem/TeamPostC")]
        public async Task TeamIsCreatedEditedListedAndOpened(string post)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var response = await PostJson(client, post, new { Domain = new { TeamName = "Equipo de prueba", TeamState = true } });
            // Team posts return the new id under Identifier, unlike member posts, which return it
            // inside Domain.
            var id = (Guid)JObject.Parse(await response.Content.ReadAsStringAsync())["Identifier"];
            try
            {
                await PostJson(client, post, new { Domain = new { TeamID = id, TeamName = "Equipo de prueba 2", TeamState = false } });
                Assert.Equal("Equipo de prueba 2", _fixture.Store.Get<Team<Guid>>(id).TeamName);

                // The filter must match only the test team, so that Single holds.
                var list = await Grid(client, "/TeamSystem/ReadViewTeam", ("filter", "TeamName~contains~'prueba'"));
                Assert.False((bool)list["Data"].Single()["TeamState"]);
                // The view page links to the register page for this id with a trailing true
                // segment, and the register page links on to the member index in the same form.
                Assert.Contains("/TeamSystem/TeamRegister/" + id + "/true", await _fixture.Page(client, "/TeamSystem/ViewTeam?Id=" + id));
                var register = await _fixture.Page(client, "/TeamSystem/TeamRegister/" + id + "/true");
                Assert.Contains("value=\"Equipo de prueba 2\"", register);
                Assert.Contains("/TeamSystem/IndexTeamMember/" + id + "/true", register);
                Assert.Contains("value=\"Equipo de prueba 2\"", await _fixture.Page(client, "/TeamSystem/TeamGet?Id=" + id));
                // The seeded team is active, so its edit form renders the state checkbox as
                // checked.
                Assert.Contains("name=\"Domain.TeamState\" checked=\"checked\"", await _fixture.Page(client, "/TeamSystem/TeamGet?Id=" + Purchases));
            }
            finally
            {
                _fixture.Store.Delete<Team<Guid>>(id);
            }
        }

        [Fact]
        public async Task TeamListPageAndTooLongNameIsRefused()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            Assert.Contains("/TeamSystem/GridTeam", await _fixture.Page(client, "/TeamSystem/Index"));
            Assert.Contains("/TeamSystem/ReadViewTeam", await _fixture.Page(client, "/TeamSystem/GridTeam"));

            // An 81-character name is refused with 400.
            var response = await PostJson(client, "/TeamSystem/TeamPost", new { Domain = new { TeamName = new string('x', 81) } });
            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            // No stored team has a name over 80 characters, so the refused post saved nothing.
            Assert.DoesNotContain(_fixture.Store.All<Team<Guid>>(), t => t.TeamName.Length > 80);
        }

        [Fact]
        public async Task BothDeleteActionsOfTeamSystemAreReachable()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var team = _fixture.Store.Add(new Team<Guid> { TeamName = "Equipo efímero" });
            // The member belongs to the seeded team, which is referenced by id only.
            var member = _fixture.Store.Add(new TeamMember<Guid> { TeamMemberName = "Miembro efímero", Team = new Team<Guid> { TeamID = Purchases } });

            // Delete with the id as a route segment removes a member and answers the JSON string
            // Ok.
            var response = await client.PostAsync("/TeamSystem/Delete/" + member.TeamMemberID, null);
            Assert.Equal("\"Ok\"", await response.Content.ReadAsStringAsync());
            Assert.Null(_fixture.Store.Get<TeamMember<Guid>>(member.TeamMemberID));

            // Delete with TeamID as a query value removes a team and answers the team grid, which
            // no longer lists it.
            var teams = await Grid(client, "/TeamSystem/Delete?TeamID=" + team.TeamID);
            Assert.Null(_fixture.Store.Get<Team<Guid>>(team.TeamID));
            Assert.DoesNotContain(teams["Data"], t => (string)t["TeamName"] == "Equipo efímero");
        }

        [Fact]
        public async Task MemberIsAddedEditedListedInsideTheTeam()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The team and function ids travel beside Domain rather than inside it.
            var response = await PostJson(client, "/TeamSystem/TeamMemberPost", new
            {
                Domain = new { TeamMemberName = "Jorge Ramírez Soto", TeamMemberState = true },
                TeamID = Purchases,
                TeamFunctionID = Evaluator
            });
            var id = (Guid)JObject.Parse(await response.Content.ReadAsStringAsync())["Domain"]["TeamMemberID"];
            try
            {
                // The update changes the function to the approver and sets the admin flag, keeping
                // the same name.
                await PostJson(client, "/TeamSystem/TeamMemberPost", new
                {
                    Domain = new { TeamMemberID = id, TeamMemberName = "Jorge Ramírez Soto", TeamMemberState = true, TeamMemberAdmin = true },
                    TeamID = Purchases,
                    TeamFunctionID = Approver
                });
                // Members of the seeded team sorted by name ascending; the new member must fall
                // between the two seeded ones.
                var list = await Grid(client, "/TeamSystem/GetListTeamMember", ("itemId", Purchases.ToString()), ("sort", "TeamMemberName-asc"));
                Assert.Equal(new[] { "Andrea Gómez Ruiz", "Jorge Ramírez Soto", "Laura Martínez" }, list["Data"].Select(m => (string)m["TeamMemberName"]));
                var form = await _fixture.Page(client, "/TeamSystem/TeamMember/" + Purchases + "/" + id);
                Assert.Contains("<option value=\"" + Approver + "\">Aprobador</option>", form);
                Assert.Contains("name=\"TeamID\" value=\"" + Purchases + "\"", await _fixture.Page(client, "/TeamSystem/TeamMember?Id=" + Purchases));
                Assert.Contains("/TeamSystem/Delete/{TeamMemberID}", await _fixture.Page(client, "/TeamSystem/TeamMemberGrid?Id=" + Purchases));

                // The same name in different letter case is refused with 505 for the same team, so
                // the duplicate check ignores case.
                response = await PostJson(client, "/TeamSystem/TeamMemberPost", new { Domain = new { TeamMemberName = "jorge ramírez soto" }, TeamID = Purchases });
                Assert.Equal(505, (int)response.StatusCode);
                Assert.Contains("Ya existe un miembro", await response.Content.ReadAsStringAsync());
            }
            finally
            {
                _fixture.Store.Delete<TeamMember<Guid>>(id);
            }
        }

        [Fact]
        public async Task MemberScreenAddsEditsListsAndDeletes()
        {
            // The coordinator client is used for every step below unless the admin client is
            // named.
            var client = _fixture.ClientFor("DALTETECCoordinator");
            var index = await _fixture.Page(client, "/TeamMember/Index");
            Assert.Contains("/TeamMember/GetList", index);
            // The coordinator's permissions reach the view: its delete button is hidden.
            Assert.DoesNotContain("/TeamMember/Delete", index);
            Assert.Contains("/TeamMember/Delete", await _fixture.Page(_fixture.ClientFor("DALTETECAdmin"), "/TeamMember/Index"));
            Assert.Contains("Nuevo miembro", await _fixture.Page(client, "/TeamMember/TeamMemberGet?Id=" + Guid.Empty));

            var response = await PostJson(client, "/TeamMember/TeamMemberPost", new
            {
                Domain = new { TeamMemberName = "Sofía Castro", TeamMemberState = true },
                TeamID = Purchases,
                TeamFunctionID = Evaluator
            });
            var id = (Guid)JObject.Parse(await response.Content.ReadAsStringAsync())["Domain"]["TeamMemberID"];
            // This update turns the member inactive, makes it an admin and switches its function
            // to the approver.
            await PostJson(client, "/TeamMember/TeamMemberPost", new { Domain = new { TeamMemberID = id, TeamMemberName = "Sofía Castro", TeamMemberState = false, TeamMemberAdmin = true }, TeamID = Purchases, TeamFunctionID = Approver });
            var form = await _fixture.Page(client, "/TeamMember/TeamMemberGet?Id=" + id);
            Assert.Contains("<option value=\"" + Approver + "\">Aprobador</option>", form);
            Assert.Contains("name=\"Domain.TeamMemberAdmin\" checked=\"checked\"", form);

            // Filtering on the function name 'aprob' and sorting descending yields the new member
            // first, then one seeded approver.
            var list = await Grid(client, "/TeamMember/GetList", ("filter", "TeamFunctionName~contains~'aprob'"), ("sort", "TeamMemberName-desc"));
            Assert.Equal(new[] { "Sofía Castro", "Andrea Gómez Ruiz" }, list["Data"].Select(m => (string)m["TeamMemberName"]));

            // Delete with the id in the query answers 200 and removes the member, so no finally
            // cleanup follows.
            response = await client.PostAsync("/TeamMember/Delete?Id=" + id, null);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Null(_fixture.Store.Get<TeamMember<Guid>>(id));
        }
    }
}
