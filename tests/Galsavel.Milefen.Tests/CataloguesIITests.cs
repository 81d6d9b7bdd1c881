/*
 * Runs thirteen catalogue controllers through one parameterised test as the admin client. For each
 * it checks the menu link, the list page, the grid partial and the GetList JSON, then creates,
 * edits and deletes a row by posting a hand-built Domain JSON body. Further tests post invalid and
 * duplicate data, delete a missing row, and compare the grids that the user and admin roles
 * receive. Rows the tests create are removed in finally blocks, because the fixture is shared
 * through the "web" collection and several assertions expect a catalogue to hold exactly its three
 * seeded rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Membership;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// Catalogues II: ten WebSite catalogues and the three reason catalogues of WebAdmin, each a
    /// list page, a grid, an edit form, save and delete.
    /// </summary>
    [Collection("web")]
    public class CataloguesIITests
    {
        private readonly WebAppFixture _fixture;

        public CataloguesIITests(WebAppFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Wraps hand-built JSON text as a UTF-8 body with the application/json media type; the
        /// text is not checked here, so malformed JSON is sent to the server as it is.
        /// </summary>
        private static StringContent Json(string json) => new StringContent(json, Encoding.UTF8, "application/json");

        /// <summary>
        /// Posts the same paging form a grid sends, asking for page 1 with ten rows and the given
        /// sort and filter, and parses the reply. Any status other than 200 fails the calling test
        /// at this point. Because only ten rows are requested, Data holds every row only while
        /// Total is ten or fewer, which the count check in the first theory relies on.
        /// </summary>
        private static async Task<JObject> GetList(HttpClient client, string controller, string filter, string sort)
        {
            var response = await client.PostAsync($"/{controller}/GetList", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "page", "1" }, { "pageSize", "10" }, { "sort", sort }, { "filter", filter }
            }));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// The extra argument is spliced in right after the name inside the Domain object, so a
        /// non-empty one must begin with a comma. The form check below looks for a value beginning
        /// with 7, so each non-empty extra carries a value starting with 7 (7 or 7.5).
        /// </summary>
        [Theory]
        [InlineData("PackageUnit", "PackageUnitPost", "Unidades de empaque", "")]
        [InlineData("PaymentCondition", "PaymentConditionPost", "Condiciones de pago", "")]
        [InlineData("PaymentMethod", "PaymentMethodPost", "Métodos de pago", ",\"PaymentMethodWeight\":7")]
        [InlineData("PodiumCriteria", "PodiumCriteriaPost", "Criterios de adjudicación", "")]
        [InlineData("ProductType", "ProductTypePost", "Tipos de producto", "")]
        [InlineData("PurchaseMethod", "PurchaseMethodPost", "Modalidades de compra", "")]
        [InlineData("PurchaseOrderType", "PurchaseOrderTypePost", "Tipos de pedido de compra", "")]
        [InlineData("RiskLevel", "RiskLevelPost", "Niveles de riesgo", ",\"RiskLevelIndex\":7")]
        [InlineData("TeamFunction", "TeamFunctionPost", "Funciones de equipo", "")]
        [InlineData("TypeSaleTax", "PostTypeSaleTax", "Tipos de impuesto", ",\"TypeSaleTaxPercent\":\"7.5\",\"TypeSaleTaxState\":true")]
        [InlineData("GenerateContractReason", "GenerateContractReasonPost", "Razones de generación de contrato", "")]
        [InlineData("PurchaseOrderReason", "PurchaseOrderReasonPost", "Razones de orden de compra", "")]
        [InlineData("RehabilitateReason", "RehabilitateReasonPost", "Razones de rehabilitación", "")]
        public async Task CatalogueIsListedCreatedEditedAndDeleted(string x, string post, string title, string extra)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var menu = await _fixture.Page(client, "/");
            // The menu must link to the catalogue's Index page with the Spanish title as its text.
            Assert.Contains($"<a href=\"/{x}/Index\">{title}</a>", menu);
            var index = await _fixture.Page(client, $"/{x}/Index");
            Assert.Contains($"<h1>{title}</h1>", index);
            // The index page names its grid through data-load and its save action through
            // data-post. The save action is not always named {x}Post: TypeSaleTax uses
            // PostTypeSaleTax, which is why it is passed in separately.
            Assert.Contains($"data-load=\"/{x}/Grid{x}\"", index);
            Assert.Contains($"data-post=\"/{x}/{post}\"", index);
            var grid = await _fixture.Page(client, $"/{x}/Grid{x}");
            Assert.Contains($"data-url=\"/{x}/GetList\"", grid);
            // This is checked for every catalogue, not only PodiumCriteria: no grid may show the
            // PodiumCriteriaWeight column.
            Assert.DoesNotContain("PodiumCriteriaWeight", grid);

            // The sort is written as field-direction, for example "PackageUnitName-desc" when x is
            // PackageUnit.
            var seeded = await GetList(client, x, "", $"{x}Name-desc");
            Assert.True((int)seeded["Total"] >= 3);
            Assert.Equal(seeded["Data"].Count(), (int)seeded["Total"]);
            var names = seeded["Data"].Select(r => (string)r[$"{x}Name"]).ToList();
            // The names must already arrive in descending order under the current culture's
            // comparer, so accented names depend on the server ordering them the same way.
            Assert.Equal(names.OrderByDescending(n => n, StringComparer.CurrentCulture), names);

            // Doubled braces in the interpolated string produce literal braces. With x as
            // PackageUnit and an empty extra, the body is {"Domain":{"PackageUnitID":"<empty
            // GUID>","PackageUnitName":"Nuevo registro"}}. The reply must carry a new, non-empty
            // ID.
            var created = await client.PostAsync($"/{x}/{post}", Json($"{{\"Domain\":{{\"{x}ID\":\"{Guid.Empty}\",\"{x}Name\":\"Nuevo registro\"{extra}}}}}"));
            Assert.Equal(HttpStatusCode.OK, created.StatusCode);
            // The ID is read before the try block so the finally block has a key to delete even
            // when a later assertion fails.
            var id = (string)JObject.Parse(await created.Content.ReadAsStringAsync())["Domain"][$"{x}ID"];
            try
            {
                Assert.NotEqual(Guid.Empty, Guid.Parse(id));
                var form = await _fixture.Page(client, $"/{x}/{x}Get?Id={id}");
                Assert.Contains("value=\"Nuevo registro\"", form);
                if (extra != "") Assert.Contains("value=\"7", form);

                // This posts again to the same action, now with the returned ID. The filter below
                // must find exactly one match, so the update has to change that row rather than
                // add a second one.
                var updated = await client.PostAsync($"/{x}/{post}", Json($"{{\"Domain\":{{\"{x}ID\":\"{id}\",\"{x}Name\":\"Registro editado\"{extra}}}}}"));
                Assert.Equal(HttpStatusCode.OK, updated.StatusCode);
                // The filter syntax is field~operator~'text'; here it matches names containing
                // "editado".
                var found = await GetList(client, x, $"{x}Name~contains~'editado'", "");
                Assert.Equal(1, (int)found["Total"]);
                Assert.Equal(id, (string)found["Data"][0][$"{x}ID"]);
            }
            finally
            {
                // Delete answers with a JSON string, so the expected content includes the quotes
                // around Ok.
                var deleted = await client.PostAsync($"/{x}/Delete?Id={id}", null);
                Assert.Equal("\"Ok\"", await deleted.Content.ReadAsStringAsync());
            }
            // After the delete, the same filter must find nothing. This shows the delete removed
            // the edited row.
            Assert.Equal(0, (int)(await GetList(client, x, $"{x}Name~contains~'editado'", ""))["Total"]);
        }

        /// <summary>
        /// One case sends a PackageUnit name longer than the field allows; the other sends text
        /// where RiskLevelIndex takes a number.
        /// </summary>
        [Theory]
        [InlineData("PackageUnit", "PackageUnitPost", "{\"Domain\":{\"PackageUnitName\":\"" + "Unidad demasiado larga para el campo, que admite a lo sumo ochenta caracteres en total\"}}")]
        [InlineData("RiskLevel", "RiskLevelPost", "{\"Domain\":{\"RiskLevelName\":\"Extremo\",\"RiskLevelIndex\":\"alto\"}}")]
        public async Task InvalidInputIsRefusedAndNothingIsSaved(string x, string post, string json)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var response = await client.PostAsync($"/{x}/{post}", Json(json));

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            // The error text must name the bound member, which is prefixed with Domain and the
            // catalogue name.
            Assert.Contains($"Domain.{x}", await response.Content.ReadAsStringAsync());
            // The catalogue must still hold its three seeded rows, which also requires every row
            // the first theory created to have been deleted.
            Assert.Equal(3, (int)(await GetList(client, x, "", ""))["Total"]);
        }

        [Fact]
        public async Task DuplicateNameIsRefusedWithTheBackendsMessage()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The name is expected to clash with a seeded tax type, and the refusal message quotes
            // the posted name back.
            var response = await client.PostAsync("/TypeSaleTax/PostTypeSaleTax", Json("{\"Domain\":{\"TypeSaleTaxName\":\"iva 19%\",\"TypeSaleTaxState\":false}}"));

            Assert.Equal((HttpStatusCode)505, response.StatusCode);
            Assert.Equal("Ya existe un registro con el nombre iva 19%", await response.Content.ReadAsStringAsync());
            // This checks the store directly rather than through GetList, so paging plays no part.
            Assert.Equal(3, _fixture.Store.All<TypeSaleTax<Guid>>().Count);
        }

        [Fact]
        public async Task DeletingAMissingRowAnswersTheFault()
        {
            // A freshly generated GUID matches no stored row.
            var response = await _fixture.ClientFor("DALTETECAdmin").PostAsync($"/RehabilitateReason/Delete?Id={Guid.NewGuid()}", null);

            Assert.Equal((HttpStatusCode)505, response.StatusCode);
            Assert.Equal("RehabilitateReason no existe", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task UserRoleSeesPackageUnitsWithoutTheDeleteAction()
        {
            var user = _fixture.ClientFor("DALTETECUser");
            var menu = await _fixture.Page(user, "/");
            Assert.Contains("<a href=\"/PackageUnit/Index\">Unidades de empaque</a>", menu);
            // The user role's menu shows package units but not tax types.
            Assert.DoesNotContain("/TypeSaleTax/Index", menu);

            var userGrid = await _fixture.Page(user, "/PackageUnit/GridPackageUnit");
            var adminGrid = await _fixture.Page(_fixture.ClientFor("DALTETECAdmin"), "/PackageUnit/GridPackageUnit");
            // Row actions are URL templates with a {PackageUnitID} placeholder. The user's grid
            // keeps the edit action and leaves out the delete one, while the admin's grid has
            // both.
            Assert.Contains("data-partial=\"/PackageUnit/PackageUnitGet?Id={PackageUnitID}\"", userGrid);
            Assert.DoesNotContain("data-delete=", userGrid);
            Assert.Contains("data-delete=\"/PackageUnit/Delete?Id={PackageUnitID}\"", adminGrid);

            // The product type grid takes its rights from the product type view.
            var view = _fixture.Store.Add(new DomainEntity<Guid> { DomainEntityName = "MaestroTipoProducto" });
            var delete = _fixture.Store.Add(new DomainObject<Guid> { DomainObjectName = "Delete", DomainEntity = view });
            // This row links the view's Delete object to the role with this fixed ID. With it in
            // place, the user's product type grid must lose its delete action.
            var hidden = _fixture.Store.Add(new DomainObjectRole<Guid> { Role = new Role<Guid> { RoleID = Guid.Parse("00000001-0000-4000-8000-000000000002") }, DomainObject = delete });
            try
            {
                Assert.DoesNotContain("data-delete=", await _fixture.Page(user, "/ProductType/GridProductType"));
            }
            finally
            {
                // The rows are removed in the reverse order of creation (role link, then object,
                // then view) so no removed row is still referenced by a remaining one.
                _fixture.Store.Delete<DomainObjectRole<Guid>>(hidden.DomainObjectRoleID);
                _fixture.Store.Delete<DomainObject<Guid>>(delete.DomainObjectID);
                _fixture.Store.Delete<DomainEntity<Guid>>(view.DomainEntityID);
            }
        }
    }
}
