/*
 * Exercises the security admin screens through the shared web fixture: a role's permissions on a
 * screen's objects, a role's menu entries, and the audited-entity switches. Each test reads the
 * current state through a page or a grid endpoint (Grid comes in from CustomerTests through using
 * static). It then posts a batch of models[i].Field form pairs and checks the effect on the next
 * rendered page or in the store. In finally it puts the seeded rows back, because the store is
 * shared by the whole collection. The Guid constants refer to seeded roles, a screen, its buttons,
 * a permission row and menu rows by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Membership;
using Xunit;
using static Galsavel.Milefen.Tests.CustomerTests;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// The security screens: permissions per role and screen, menus per role, audited entities.
    /// Each batch post saves every row, and the change shows on the next page.
    /// </summary>
    [Collection("web")]
    public class MembershipTests
    {
        private static readonly Guid User = Guid.Parse("00000001-0000-4000-8000-000000000002");
        private static readonly Guid Analyst = Guid.Parse("00000001-0000-4000-8000-000000000003");
        private static readonly Guid CustomersScreen = Guid.Parse("00080030-0000-4000-8000-000000000001");
        private static readonly Guid NewCustomerButton = Guid.Parse("00080031-0000-4000-8000-000000000001");
        private static readonly Guid CustomerPageSaveButton = Guid.Parse("00080031-0000-4000-8000-000000000007");
        private static readonly Guid UserDeleteCustomer = Guid.Parse("00080032-0000-4000-8000-000000000001");
        private static readonly Guid AnalystCustomersMenu = Guid.Parse("00080002-0000-4000-8000-000000000003");
        private static readonly Guid AnalystHelpMenu = Guid.Parse("00080002-0000-4000-8000-000000000026");
        private readonly WebAppFixture _fixture;

        public MembershipTests(WebAppFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// pairs is flat, with each key followed by its value. The list keeps that order, so
        /// models[] fields are posted as written.
        /// </summary>
        private static Task<HttpResponseMessage> PostBatch(HttpClient client, string url, params string[] pairs)
        {
            var form = new List<KeyValuePair<string, string>>();
            for (var i = 0; i < pairs.Length; i += 2) form.Add(new KeyValuePair<string, string>(pairs[i], pairs[i + 1]));
            return client.PostAsync(url, new FormUrlEncodedContent(form));
        }

        [Fact]
        public async Task ScreenPermissionsOfARoleChangeWhatItsViewsShow()
        {
            var admin = _fixture.ClientFor("DALTETECAdmin");
            // The role dropdown on EntityRoleView lists the user role under its id.
            Assert.Contains("<option value=\"" + User + "\">DALTETECUser</option>", await _fixture.Page(admin, "/MembershipSystem/EntityRoleView"));
            // A filter on the alias must match exactly one screen, the customers screen.
            var entities = await Grid(admin, "/MembershipSystem/ReadViewEntity", ("filter", "DomainEntityAlias~contains~'clientes'"));
            Assert.Equal(CustomersScreen, (Guid)entities["Data"].Single()["DomainEntityID"]);
            var detail = await _fixture.Page(admin, "/MembershipSystem/ObjectDetail/" + User + "/" + CustomersScreen);
            Assert.Contains("Rol DALTETECUser — Clientes", detail);

            // ReadObjects takes the role and the screen as extra form fields.
            var objects = await Grid(admin, "/MembershipSystem/ReadObjects", ("RoleID", User.ToString()), ("DomainEntityID", CustomersScreen.ToString()));
            // Before the post, the user role sees the new-customer button but not the
            // delete-customer button.
            Assert.Equal(new[] { "btnNuevoCliente:True", "btnEliminarCliente:False" },
                objects["Data"].Select(o => (string)o["DomainObject"]["DomainObjectName"] + ":" + (bool)o["DomainObjectRoleVisible"]));
            Assert.Equal(Guid.Empty, (Guid)objects["Data"][0]["DomainObjectRoleID"]);

            // models[0] targets an existing permission row by its id and makes the delete button
            // visible. models[1] and models[2] carry role and object ids, and the finally block
            // deletes rows for those two buttons. The post therefore stores a hidden new-customer
            // button and a visible but disabled save button.
            var response = await PostBatch(admin, "/MembershipSystem/UpdateObjects",
                "models[0].DomainObjectRoleID", UserDeleteCustomer.ToString(), "models[0].DomainObjectRoleVisible", "true", "models[0].DomainObjectRoleEnable", "true",
                "models[1].DomainObjectRoleID", Guid.Empty.ToString(), "models[1].DomainObjectRoleVisible", "false", "models[1].DomainObjectRoleEnable", "true",
                "models[1].Role.RoleID", User.ToString(), "models[1].DomainObject.DomainObjectID", NewCustomerButton.ToString(),
                "models[2].DomainObjectRoleID", Guid.Empty.ToString(), "models[2].DomainObjectRoleVisible", "true", "models[2].DomainObjectRoleEnable", "false",
                "models[2].Role.RoleID", User.ToString(), "models[2].DomainObject.DomainObjectID", CustomerPageSaveButton.ToString());
            try
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                // The user role now gets the delete link and loses "Nuevo cliente". The admin page
                // still shows it, so the change applies per role.
                var page = await _fixture.Page(_fixture.ClientFor("DALTETECUser"), "/Customer/Index");
                Assert.Contains("/Customer/Delete?Id=", page);
                Assert.DoesNotContain("Nuevo cliente", page);
                Assert.Contains("Nuevo cliente", await _fixture.Page(admin, "/Customer/Index"));
                Assert.Contains("id=\"btnGuardarCliente\" disabled=\"disabled\"", await _fixture.Page(_fixture.ClientFor("DALTETECUser"), "/Customer/CustomerRegister/" + Guid.Empty + "/true"));
            }
            finally
            {
                // Deletes the permission rows stored for the two buttons. The "?." skips rows that
                // carry no DomainObject. It then hides the seeded delete permission again.
                var rows = _fixture.Store.All<DomainObjectRole<Guid>>();
                foreach (var added in rows.Where(r => r.DomainObject?.DomainObjectID == NewCustomerButton || r.DomainObject?.DomainObjectID == CustomerPageSaveButton)) _fixture.Store.Delete<DomainObjectRole<Guid>>(added.DomainObjectRoleID);
                var seeded = rows.Single(r => r.DomainObjectRoleID == UserDeleteCustomer);
                seeded.DomainObjectRoleVisible = false;
                _fixture.Store.Update(seeded);
            }
        }

        [Fact]
        public async Task MenusOfARoleChangeItsSideMenu()
        {
            var admin = _fixture.ClientFor("DALTETECAdmin");
            // MenuIndex links each role to its GridMenu page by role id.
            Assert.Contains("/MembershipSystem/GridMenu?Id=00000001-0000-4000-8000-000000000001", await _fixture.Page(admin, "/MembershipSystem/MenuIndex"));
            Assert.Contains("RoleID=" + Analyst, await _fixture.Page(admin, "/MembershipSystem/GridMenu?Id=" + Analyst));
            // A page size of 100 keeps all of the role's menu rows on one page, so the Contains
            // checks see every row.
            var menus = await Grid(admin, "/MembershipSystem/ReadMenu", ("RoleID", Analyst.ToString()), ("pageSize", "100"));
            // In the seed, "Clientes" is hidden and "Ayuda" is visible for this role. The batch
            // below swaps both.
            Assert.Contains(menus["Data"], m => (string)m["Menu"]["MenuName"] == "Clientes" && !(bool)m["MenuRoleVisible"]);
            Assert.Contains(menus["Data"], m => (string)m["Menu"]["MenuName"] == "Ayuda" && (bool)m["MenuRoleVisible"]);

            var response = await PostBatch(admin, "/MembershipSystem/UpdateMenu",
                "models[0].MenuRoleID", AnalystCustomersMenu.ToString(), "models[0].MenuRoleVisible", "true",
                "models[1].MenuRoleID", AnalystHelpMenu.ToString(), "models[1].MenuRoleVisible", "false");
            try
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                var page = await _fixture.Page(_fixture.ClientFor("DALTETECAnalyst"), "/");
                Assert.Contains("<a href=\"/Customer/Index\">Clientes</a>", page);
                Assert.DoesNotContain("<a href=\"/Support/BotFAQ\">Ayuda</a>", page);
            }
            finally
            {
                // Restores both seeded visibilities directly in the store.
                foreach (var (id, visible) in new[] { (AnalystCustomersMenu, false), (AnalystHelpMenu, true) })
                {
                    var row = _fixture.Store.Get<MenuRole<Guid>>(id);
                    row.MenuRoleVisible = visible;
                    _fixture.Store.Update(row);
                }
            }
        }

        [Fact]
        public async Task AuditedEntitiesAreSavedAsABatch()
        {
            var admin = _fixture.ClientFor("DALTETECAdmin");
            var page = await _fixture.Page(admin, "/MembershipSystem/AuditEntity");
            Assert.Contains("id=\"btnGuardarAuditoria\"", page);
            // data-post-fields names the column the page posts when saving.
            Assert.Contains("data-post-fields=\"AuditEntityName\"", page);
            var rows = await Grid(admin, "/MembershipSystem/ReadAudit");
            // ReadAudit returns every row on one page, so the Data count equals Total.
            Assert.Equal(rows["Data"].Count(), (int)rows["Total"]);
            var before = _fixture.Store.All<AuditEntityCompany<Guid>>();
            var contact = before.Single(a => a.AuditEntityName == "CustomerContact");
            var team = before.Single(a => a.AuditEntityName == "Team");

            // Enables the contact entity and disables the team entity in one post.
            var response = await PostBatch(admin, "/MembershipSystem/UpdateAudit",
                "models[0].AuditEntityCompanyID", contact.AuditEntityCompanyID.ToString(), "models[0].AuditEntityCompanyEnable", "true",
                "models[1].AuditEntityCompanyID", team.AuditEntityCompanyID.ToString(), "models[1].AuditEntityCompanyEnable", "false");
            try
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.True(_fixture.Store.Get<AuditEntityCompany<Guid>>(contact.AuditEntityCompanyID).AuditEntityCompanyEnable);
                Assert.False(_fixture.Store.Get<AuditEntityCompany<Guid>>(team.AuditEntityCompanyID).AuditEntityCompanyEnable);
            }
            finally
            {
                // Writes back the objects read before the post.
                _fixture.Store.Update(contact);
                _fixture.Store.Update(team);
            }
        }
    }
}
