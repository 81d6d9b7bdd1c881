/*
 * Tests the podium criteria template screens. It covers the grid list, and creating, editing,
 * opening and deleting a template through JSON posts. It also covers validation refusals, and
 * adding, editing, listing and deleting the weighted criteria of the seeded Standard template.
 * Json serializes an anonymous object, Template and Criterion build the posted shapes with their
 * Domain part, and Grid builds Kendo grid form bodies. Anything a test creates is removed in
 * finally, and refused posts are checked to leave the stored count unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.IFF;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    [Collection("web")]
    public class PodiumCriteriaTemplateTests
    {
        private static readonly Guid Standard = Guid.Parse("00100003-0000-4000-8000-000000000001");
        private static readonly Guid Price = Guid.Parse("00060004-0000-4000-8000-000000000001");
        private static readonly Guid Delivery = Guid.Parse("00060004-0000-4000-8000-000000000003");
        private readonly WebAppFixture _fixture;

        public PodiumCriteriaTemplateTests(WebAppFixture fixture)
        {
            _fixture = fixture;
        }

        private static StringContent Json(object body) => new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");

        /// <summary>
        /// Page 1 with size 10 is fixed, while sort and filter may be empty. extra adds or
        /// overrides keys, such as the itemId a criteria grid needs.
        /// </summary>
        private static FormUrlEncodedContent Grid(string filter, string sort = "", Dictionary<string, string> extra = null)
        {
            var values = new Dictionary<string, string> { { "page", "1" }, { "pageSize", "10" }, { "sort", sort }, { "filter", filter } };
            foreach (var pair in extra ?? new Dictionary<string, string>()) values[pair.Key] = pair.Value;
            return new FormUrlEncodedContent(values);
        }

        /// <summary>
        /// The first test creates with Guid.Empty as the id and reads the new id from Identifier,
        /// then posts that id to update.
        /// </summary>
        private static object Template(Guid id, string name) => new { Domain = new { PodiumCriteriaTemplateID = id, PodiumCriteriaTemplateName = name } };

        /// <summary>
        /// The template and criterion ids sit at the top level. Domain holds the row id, the weight
        /// and the first and second flags. When no id is passed, Guid.Empty is sent.
        /// </summary>
        private static object Criterion(Guid template, Guid criteria, decimal weight, bool first, bool second, Guid? id = null) => new
        {
            PodiumCriteriaTemplateID = template,
            PodiumCriteriaID = criteria,
            Domain = new { TemplatePodiumCriteriaTemplateID = id ?? Guid.Empty, TemplatePodiumCriteriaTemplateWeight = weight, TemplatePodiumCriteriaTemplateFirstUnequal = first, TemplatePodiumCriteriaTemplateSecondUnequal = second }
        };

        [Fact]
        public async Task TemplatesAreListedCreatedEditedOpenedAndDeleted()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var list = await _fixture.Page(client, "/PodiumCriteriaTemplate/ViewPodiumCriteriaTemplate");
            Assert.Contains("data-url=\"/PodiumCriteriaTemplate/GetListPodiumCriteriaTemplate\"", list);

            var grid = JObject.Parse(await (await client.PostAsync("/PodiumCriteriaTemplate/GetListPodiumCriteriaTemplate", Grid("PodiumCriteriaTemplateName~contains~'Plantilla estándar'"))).Content.ReadAsStringAsync());
            Assert.Equal(1, (int)grid["Total"]);
            Assert.Equal(Standard, (Guid)grid["Data"][0]["PodiumCriteriaTemplateID"]);

            // The reply carries the new id both as Identifier and inside Domain.
            var created = JObject.Parse(await (await client.PostAsync("/PodiumCriteriaTemplate/PodiumCriteriaTemplatePost", Json(Template(Guid.Empty, "Plantilla obras")))).Content.ReadAsStringAsync());
            var id = (Guid)created["Identifier"];
            try
            {
                Assert.Equal(id, (Guid)created["Domain"]["PodiumCriteriaTemplateID"]);
                var page = await _fixture.Page(client, $"/PodiumCriteriaTemplate/Index?Id={id}");
                // The trailing "true" on the register link is the same segment later opened with
                // "false" for a blank form.
                Assert.Contains($"/PodiumCriteriaTemplate/PodiumCriteriaTemplateRegister/{id}/true", page);
                var register = await _fixture.Page(client, $"/PodiumCriteriaTemplate/PodiumCriteriaTemplateRegister/{id}/true");
                Assert.Contains("value=\"Plantilla obras\"", register);
                Assert.Contains($"/PodiumCriteriaTemplate/IndexTemplatePodiumCriteriaTemplate/{id}/true", register);

                var updated = await client.PostAsync("/PodiumCriteriaTemplate/PodiumCriteriaTemplatePost", Json(Template(id, "Plantilla obras civiles")));
                Assert.Equal(HttpStatusCode.OK, updated.StatusCode);
                Assert.Equal("Plantilla obras civiles", _fixture.Store.Get<PodiumCriteriaTemplate<Guid>>(id).PodiumCriteriaTemplateName);

                // Delete answers with the JSON string "Ok". The criterion delete below answers
                // "OK", and each is compared exactly.
                var deleted = await client.PostAsync($"/PodiumCriteriaTemplate/Delete?Id={id}", null);
                Assert.Equal("\"Ok\"", await deleted.Content.ReadAsStringAsync());
                Assert.Null(_fixture.Store.Get<PodiumCriteriaTemplate<Guid>>(id));
                // An id with no stored template opens the form blank.
                Assert.Contains("<form data-post=\"/PodiumCriteriaTemplate/PodiumCriteriaTemplatePost\">", await _fixture.Page(client, $"/PodiumCriteriaTemplate/PodiumCriteriaTemplateRegister/{id}/false"));
            }
            finally
            {
                // Runs only if the delete step above was not reached.
                if (_fixture.Store.Get<PodiumCriteriaTemplate<Guid>>(id) != null) _fixture.Store.Delete<PodiumCriteriaTemplate<Guid>>(id);
            }
        }

        /// <summary>
        /// An empty name is refused with status 505 and the controller's message. 151 characters
        /// are refused with 400 and an error naming the field. "x151" is expanded to the long name
        /// on the post line.
        /// </summary>
        [Theory]
        [InlineData("", 505, "El nombre de la plantilla es obligatorio")]
        [InlineData("x151", 400, "PodiumCriteriaTemplateName")]
        public async Task AnInvalidTemplateIsRefusedAndNotSaved(string name, int status, string message)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var before = _fixture.Store.All<PodiumCriteriaTemplate<Guid>>().Count;
            var response = await client.PostAsync("/PodiumCriteriaTemplate/PodiumCriteriaTemplatePost", Json(Template(Guid.Empty, name == "x151" ? new string('x', 151) : name)));

            Assert.Equal(status, (int)response.StatusCode);
            Assert.Contains(message, await response.Content.ReadAsStringAsync());
            Assert.Equal(before, _fixture.Store.All<PodiumCriteriaTemplate<Guid>>().Count);
        }

        [Fact]
        public async Task ATemplatesCriteriaAreAddedEditedListedAndDeleted()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The tab links the grid, the grid page posts itemId, and the form comes pre-filled
            // with the template id.
            var tab = await _fixture.Page(client, $"/PodiumCriteriaTemplate/IndexTemplatePodiumCriteriaTemplate/{Standard}/true");
            Assert.Contains($"/PodiumCriteriaTemplate/TemplatePodiumCriteriaTemplateGrid?Id={Standard}", tab);
            var gridPage = await _fixture.Page(client, $"/PodiumCriteriaTemplate/TemplatePodiumCriteriaTemplateGrid?Id={Standard}");
            Assert.Contains($"data-extra=\"itemId={Standard}\"", gridPage);
            var form = await _fixture.Page(client, $"/PodiumCriteriaTemplate/TemplatePodiumCriteriaTemplate?Id={Standard}");
            Assert.Contains($"name=\"PodiumCriteriaTemplateID\" value=\"{Standard}\"", form);

            // Adds the delivery criterion to Standard with weight 15 and neither flag set.
            var added = JObject.Parse(await (await client.PostAsync("/PodiumCriteriaTemplate/TemplatePodiumCriteriaTemplate", Json(Criterion(Standard, Delivery, 15, false, false)))).Content.ReadAsStringAsync());
            var id = (Guid)added["Domain"]["TemplatePodiumCriteriaTemplateID"];
            try
            {
                var stored = _fixture.Store.Get<TemplatePodiumCriteriaTemplate<Guid>>(id);
                Assert.Equal(Standard, stored.PodiumCriteriaTemplate.PodiumCriteriaTemplateID);
                Assert.Equal("Tiempo de entrega", stored.PodiumCriteria.PodiumCriteriaName);

                // Posting the returned id again edits the row instead of adding one.
                await client.PostAsync("/PodiumCriteriaTemplate/TemplatePodiumCriteriaTemplate", Json(Criterion(Standard, Delivery, 20, false, false, id)));
                var edit = await _fixture.Page(client, $"/PodiumCriteriaTemplate/TemplatePodiumCriteriaTemplate/{Standard}/{id}");
                // Matching only the prefix "20" lets any decimal formatting of the weight pass.
                Assert.Contains("value=\"20", edit);
                Assert.Contains("selected>Tiempo de entrega</option>", edit);

                // Sorted by weight ascending, the total of 3 is the two seeded rows plus the new
                // one. The new weight of 20 comes first, so both seeded weights are at least 20.
                var grid = JObject.Parse(await (await client.PostAsync("/PodiumCriteriaTemplate/GetListTemplatePodiumCriteriaTemplate",
                    Grid("", "TemplatePodiumCriteriaTemplateWeight-asc", new Dictionary<string, string> { { "itemId", Standard.ToString() } }))).Content.ReadAsStringAsync());
                Assert.Equal(3, (int)grid["Total"]);
                Assert.Equal("Tiempo de entrega", (string)grid["Data"][0]["PodiumCriteria"]["PodiumCriteriaName"]);
                var all = JArray.Parse(await client.GetStringAsync($"/PodiumCriteriaTemplate/GetTemplatePodiumCriteriaTemplate?Id={Standard}"));
                // The unpaged list sums to 120, so the two seeded weights add up to 100.
                Assert.Equal(120m, all.Sum(c => (decimal)c["TemplatePodiumCriteriaTemplateWeight"]));

                var deleted = await client.PostAsync($"/PodiumCriteriaTemplate/DeleteTemplatePodiumCriteriaTemplate?ID={id}", null);
                Assert.Equal("\"OK\"", await deleted.Content.ReadAsStringAsync());
                Assert.Null(_fixture.Store.Get<TemplatePodiumCriteriaTemplate<Guid>>(id));
            }
            finally
            {
                if (_fixture.Store.Get<TemplatePodiumCriteriaTemplate<Guid>>(id) != null) _fixture.Store.Delete<TemplatePodiumCriteriaTemplate<Guid>>(id);
            }
        }

        [Theory]
        [InlineData("both", "Un criterio no puede ser 1 y 2 opción de desempate")]
        [InlineData("twice", "El criterio ya existe en la plantilla")]
        public async Task ARefusedCriterionAnswers505AndIsNotSaved(string mistake, string message)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // "both" sets both flags on one criterion, and "twice" adds the Price criterion, which
            // Standard already holds. Each is answered with 505 and a plain-text message.
            var criterion = mistake == "both" ? Criterion(Standard, Delivery, 10, true, true) : Criterion(Standard, Price, 10, false, false);
            var response = await client.PostAsync("/PodiumCriteriaTemplate/TemplatePodiumCriteriaTemplate", Json(criterion));

            Assert.Equal(505, (int)response.StatusCode);
            Assert.Equal(message, await response.Content.ReadAsStringAsync());
            // Standard still holds only its two seeded criteria.
            Assert.Equal(2, _fixture.Store.All<TemplatePodiumCriteriaTemplate<Guid>>().Count(t => t.PodiumCriteriaTemplate.PodiumCriteriaTemplateID == Standard));
        }

        [Fact]
        public async Task TheDeleteLinkIsHiddenForTheUserRole()
        {
            var admin = await _fixture.Page(_fixture.ClientFor("DALTETECAdmin"), "/PodiumCriteriaTemplate/ViewPodiumCriteriaTemplate");
            var user = await _fixture.Page(_fixture.ClientFor("DALTETECUser"), "/PodiumCriteriaTemplate/ViewPodiumCriteriaTemplate");

            // Only the admin page renders delete links. The user role still gets the open links.
            Assert.Contains("/PodiumCriteriaTemplate/Delete?Id=", admin);
            Assert.DoesNotContain("/PodiumCriteriaTemplate/Delete?Id=", user);
            Assert.Contains("/PodiumCriteriaTemplate/Index?Id=", user);
        }
    }
}
