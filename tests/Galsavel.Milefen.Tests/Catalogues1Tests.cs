/*
 * Drives the web app's catalogue controllers over HTTP through the shared "web" fixture, mostly as
 * the DALTETECAdmin user. Tests check rendered pages, JSON lookups and the GetList grid endpoint.
 * They create rows through each controller's {controller}Post action, then read them back either
 * through the grid or directly from the fixture's Store. Rows they create are deleted in finally
 * blocks, so the data shared with the other tests in the collection stays as those tests expect.
 * Grid posts a form-encoded request for the first ten rows, and PostJson sends a JSON body.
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
    /// <summary>
    /// Catalogues I: categories, certifications, cities, company types, contact types, corporate
    /// sectors, countries, currencies, geographical states, logistic companies, manufacturers.
    /// </summary>
    [Collection("web")]
    public class Catalogues1Tests
    {
        /// <summary>
        /// Ids of rows the tests expect the fixture's store to already hold. Antioquia belongs to
        /// Colombia: the Medellín form shows both.
        /// </summary>
        private const string Colombia = "00050003-0000-4000-8000-000000000001";
        private const string Peru = "00050003-0000-4000-8000-000000000002";
        private const string Antioquia = "00050004-0000-4000-8000-000000000001";
        private readonly WebAppFixture _fixture;

        public Catalogues1Tests(WebAppFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Serializes with Json.NET's defaults, so property names such as Domain and CountryID keep
        /// their casing in the request.
        /// </summary>
        private static Task<HttpResponseMessage> PostJson(HttpClient client, string url, object body)
        {
            return client.PostAsync(url, new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Filter and sort use the grid's text form, for example "CityName~contains~'x'" and
        /// "CityName-asc"; an empty string asks for neither. Tests read Total as the count of every
        /// matching row, not only the ten on the page.
        /// </summary>
        private static async Task<JObject> Grid(HttpClient client, string controller, string filter, string sort = "")
        {
            var response = await client.PostAsync($"/{controller}/GetList", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "page", "1" }, { "pageSize", "10" }, { "sort", sort }, { "filter", filter }
            }));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Each catalogue as a user works it: opened from the menu, an item created, found through
        /// the grid's filter, opened for editing, renamed and deleted.
        /// </summary>
        [Theory]
        [InlineData("Category", "{CategoryWeight: 15}", "{}")]
        [InlineData("Certification", "{CertificationWeight: 10}", "{}")]
        [InlineData("City", "{}", "{GeographicalStateID: '" + Antioquia + "'}")]
        [InlineData("CompanyType", "{}", "{}")]
        [InlineData("ContactType", "{}", "{}")]
        [InlineData("CorporateSector", "{}", "{}")]
        [InlineData("Country", "{}", "{}")]
        [InlineData("Currency", "{CurrencyCode: 'XTS'}", "{}")]
        [InlineData("GeographicalState", "{}", "{CountryID: '" + Peru + "'}")]
        [InlineData("LogisticCompany", "{LogisticCompanyPhone: '604 111', LogisticCompanyEmail: 'a@b.example', LogisticCompanyTrackingURI: 'https://b.example/t'}", "{}")]
        [InlineData("Manufacturer", "{}", "{}")]
        public async Task CatalogueItemIsCreatedFoundEditedAndDeleted(string controller, string domainFields, string viewModelFields)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Follows the path a user takes: the home page's menu link, then the Index page that
            // loads the grid partial, then the grid's data URL and its new button that posts to
            // {controller}Post.
            Assert.Contains($"<a href=\"/{controller}/Index\">", await _fixture.Page(client, "/"));
            Assert.Contains($"data-load=\"/{controller}/Grid{controller}\"", await _fixture.Page(client, $"/{controller}/Index"));
            var grid = await _fixture.Page(client, $"/{controller}/Grid{controller}");
            Assert.Contains($"data-url=\"/{controller}/GetList\"", grid);
            Assert.Contains($"-new\" data-keep-id data-post=\"/{controller}/{controller}Post\"", grid);

            // Eight hex digits of a new Guid make the name unique, so the contains filter below
            // can match only this row, even if earlier runs left rows behind.
            var name = "Prueba " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var domain = JObject.Parse(domainFields);
            // An empty id marks a new row. The response then carries the id the server assigned,
            // which is checked to be non-empty.
            domain[controller + "ID"] = Guid.Empty;
            domain[controller + "Name"] = name;
            // Any view-model fields sit beside Domain. For City the body becomes
            // {GeographicalStateID: Antioquia's id, Domain: {CityID: empty Guid, CityName: "Prueba
            // …"}}.
            var body = JObject.Parse(viewModelFields);
            body["Domain"] = domain;
            var created = await PostJson(client, $"/{controller}/{controller}Post", body);
            Assert.Equal(HttpStatusCode.OK, created.StatusCode);
            var id = (string)JObject.Parse(await created.Content.ReadAsStringAsync())["Domain"][controller + "ID"];
            Assert.NotEqual(Guid.Empty, Guid.Parse(id));
            // Tracks whether the Delete action already succeeded, so the finally block deletes
            // only when an assertion failed before that point.
            var deleted = false;
            try
            {
                var found = await Grid(client, controller, $"{controller}Name~contains~'{name}'", $"{controller}Name-asc");
                Assert.Equal(1, (int)found["Total"]);
                Assert.Equal(id, (string)found["Data"][0][controller + "ID"]);
                Assert.Contains($"value=\"{name}\"", await _fixture.Page(client, $"/{controller}/{controller}Get?Id={id}"));

                // domain is the object placed in body, so these edits change what the next post
                // sends: the same id, which makes it an update, and the new name.
                domain[controller + "ID"] = id;
                domain[controller + "Name"] = name + " editado";
                Assert.Equal(HttpStatusCode.OK, (await PostJson(client, $"/{controller}/{controller}Post", body)).StatusCode);
                Assert.Equal(1, (int)(await Grid(client, controller, $"{controller}Name~contains~'{name} editado'"))["Total"]);

                var delete = await client.PostAsync($"/{controller}/Delete?Id={id}", null);
                Assert.Equal(HttpStatusCode.OK, delete.StatusCode);
                // The flag is set before the zero-count check, so if that check fails the finally
                // block does not delete a second time.
                deleted = true;
                Assert.Equal(0, (int)(await Grid(client, controller, $"{controller}Name~contains~'{name}'"))["Total"]);
            }
            finally
            {
                // Cleanup is best effort: the response is not checked.
                if (!deleted) await client.PostAsync($"/{controller}/Delete?Id={id}", null);
            }
        }

        [Fact]
        public async Task CitiesCarryTheirStateAndAreLookedUpByState()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Grid rows carry the nested GeographicalState. With the rows sorted by city name, the
            // first Peruvian city is expected to lie in Lima.
            var peruvian = await Grid(client, "City", "CountryName~contains~'Perú'", "CityName-asc");
            Assert.Equal("Lima", (string)peruvian["Data"][0]["GeographicalState"]["GeographicalStateName"]);

            // Reads the store directly to get Medellín's id, which is not fixed like the constants
            // above.
            var medellin = _fixture.Store.All<City<Guid>>().Single(c => c.CityName == "Medellín");
            var form = await _fixture.Page(client, $"/City/CityGet?Id={medellin.CityID}");
            Assert.Contains($"data-value=\"{Antioquia}\"", form);
            Assert.Contains($"data-value=\"{Colombia}\"", form);

            // This lookup returns a plain JSON array, not a grid result with Total and Data.
            var response = await client.GetAsync($"/City/GetCityByGeographicalState?Id={Antioquia}");
            var names = JArray.Parse(await response.Content.ReadAsStringAsync()).Select(c => (string)c["CityName"]).ToList();
            Assert.Contains("Medellín", names);
            Assert.Contains("Envigado", names);
            Assert.DoesNotContain("Bogotá", names);
        }

        [Fact]
        public async Task StatesCarryTheirCountryAndAreLookedUpByCountry()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The state is created through the controller with CountryID beside Domain. The store
            // is then checked to show that this id was linked as the state's Country.
            var created = await PostJson(client, "/GeographicalState/GeographicalStatePost",
                new { CountryID = Colombia, Domain = new { GeographicalStateID = Guid.Empty, GeographicalStateName = "Caldas" } });
            var id = Guid.Parse((string)JObject.Parse(await created.Content.ReadAsStringAsync())["Domain"]["GeographicalStateID"]);
            try
            {
                Assert.Equal(Guid.Parse(Colombia), _fixture.Store.Get<GeographicalState<Guid>>(id).Country.CountryID);

                var response = await client.GetAsync($"/GeographicalState/GetGeographicalStateByCountry?Id={Colombia}");
                var names = JArray.Parse(await response.Content.ReadAsStringAsync()).Select(s => (string)s["GeographicalStateName"]).ToList();
                // Sorting first makes the order the lookup returns irrelevant. The exact list
                // means Colombia must hold only Antioquia and Cundinamarca besides the new Caldas.
                Assert.Equal(new[] { "Antioquia", "Caldas", "Cundinamarca" }, names.OrderBy(n => n));
            }
            finally
            {
                // Cleanup goes through the store, not the Delete action, so it does not depend on
                // the controller.
                _fixture.Store.Delete<GeographicalState<Guid>>(id);
            }
        }

        [Fact]
        public async Task CountryListLookupGivesEveryCountry()
        {
            var response = await _fixture.ClientFor("DALTETECAdmin").GetAsync("/Country/GetCountries");
            var result = JObject.Parse(await response.Content.ReadAsStringAsync());

            // Total must equal the store's full count, so this lookup is not cut to a page.
            Assert.Equal(_fixture.Store.All<Country<Guid>>().Count, (int)result["Total"]);
            Assert.Contains(result["Data"], c => (string)c["CountryName"] == "Colombia");
        }

        [Fact]
        public async Task ManufacturerListLookupGivesEveryManufacturer()
        {
            var response = await _fixture.ClientFor("DALTETECAdmin").GetAsync("/Manufacturer/GetManufacturerList");
            var names = JArray.Parse(await response.Content.ReadAsStringAsync()).Select(m => (string)m["ManufacturerName"]).ToList();

            Assert.Equal(_fixture.Store.All<Manufacturer<Guid>>().Count, names.Count);
            Assert.Contains("MedTec", names);
        }

        /// <summary>
        /// A name past its length, an empty weight, a currency code past three letters and a city
        /// without its state are refused and nothing is saved.
        /// </summary>
        [Theory]
        [InlineData("Category", "{Domain: {CategoryID: '00000000-0000-0000-0000-000000000000', CategoryName: 'Larga', CategoryWeight: 1}}", "CategoryName", 81)]
        [InlineData("Category", "{Domain: {CategoryID: '00000000-0000-0000-0000-000000000000', CategoryName: 'Sin peso', CategoryWeight: null}}", "CategoryWeight", 0)]
        [InlineData("Currency", "{Domain: {CurrencyID: '00000000-0000-0000-0000-000000000000', CurrencyName: 'Euro', CurrencyCode: 'EURO'}}", "CurrencyCode", 0)]
        [InlineData("City", "{GeographicalStateID: null, Domain: {CityID: '00000000-0000-0000-0000-000000000000', CityName: 'Sin departamento'}}", "GeographicalStateID", 0)]
        public async Task InvalidInputIsRefusedAndNothingIsSaved(string controller, string json, string field, int nameLength)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var body = JObject.Parse(json);
            // A nameLength of 81 replaces the name with 81 x's. Zero keeps the name given in the
            // JSON, so the refusal comes from the other field.
            if (nameLength > 0) body["Domain"][controller + "Name"] = new string('x', nameLength);
            // The count is taken before and after the post to show the refused request saved
            // nothing.
            var before = (int)(await Grid(client, controller, ""))["Total"];

            var response = await PostJson(client, $"/{controller}/{controller}Post", body);

            Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
            // The error body must name the refused field.
            Assert.Contains(field, await response.Content.ReadAsStringAsync());
            Assert.Equal(before, (int)(await Grid(client, controller, ""))["Total"]);
        }

        [Fact]
        public async Task DuplicateNameIsRefusedWithTheBackendsMessage()
        {
            // The lower-case "colombia" shows the duplicate check ignores case. The store must
            // still hold exactly one Colombia afterwards.
            var response = await PostJson(_fixture.ClientFor("DALTETECAdmin"), "/Country/CountryPost",
                new { Domain = new { CountryID = Guid.Empty, CountryName = "colombia" } });

            Assert.Equal(505, (int)response.StatusCode);
            Assert.Contains("Ya existe un registro con el nombre colombia", await response.Content.ReadAsStringAsync());
            Assert.Single(_fixture.Store.All<Country<Guid>>(), c => c.CountryName.Equals("Colombia", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Deleting a row that no longer exists reports the backend's fault, certifications too.
        /// </summary>
        [Theory]
        [InlineData("Certification")]
        [InlineData("Manufacturer")]
        public async Task DeletingAMissingRowReportsTheFault(string controller)
        {
            // A fresh Guid names a row that cannot exist.
            var response = await _fixture.ClientFor("DALTETECAdmin").PostAsync($"/{controller}/Delete?Id={Guid.NewGuid()}", null);

            Assert.Equal(505, (int)response.StatusCode);
            Assert.Contains("no existe", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task CurrencyGridHidesDeleteFromUsersButNotFromAdmins()
        {
            var admin = await _fixture.Page(_fixture.ClientFor("DALTETECAdmin"), "/Currency/GridCurrency");
            var user = await _fixture.Page(_fixture.ClientFor("DALTETECUser"), "/Currency/GridCurrency");

            // Admins get the delete link template with its {CurrencyID} placeholder. Plain users
            // get no data-delete at all but still get the edit partial.
            Assert.Contains("data-delete=\"/Currency/Delete?Id={CurrencyID}\"", admin);
            Assert.DoesNotContain("data-delete", user);
            Assert.Contains("data-partial=\"/Currency/CurrencyGet?Id={CurrencyID}\"", user);
        }
    }
}
