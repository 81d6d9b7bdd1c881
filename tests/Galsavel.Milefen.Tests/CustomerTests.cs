/*
 * Exercises the customer, address and contact screens end to end through an HTTP client from the
 * shared web fixture. Tests post JSON or grid form data, then check three things: the JSON
 * replies, the rendered HTML pages, and the fixture's store read directly. Each test that creates
 * records removes them in a finally block, so later tests see only the seeded data. The two static
 * helpers are shared by the tests: PostJson sends a JSON body, and Grid posts a paged grid request
 * and returns the parsed reply. The class belongs to the "web" collection, so its tests share one
 * fixture and do not run in parallel with others in that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Customer;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// Customers and their addresses and contacts through the Customer screens.
    /// </summary>
    [Collection("web")]
    public class CustomerTests
    {
        /// <summary>
        /// These fixed keys point at seeded records that the assertions depend on. The sector and
        /// mode names are checked after saving, and the seeded addresses and contacts of the
        /// Hospital customer are counted by the grid tests.
        /// </summary>
        private static readonly Guid Hospital = Guid.Parse("00080020-0000-4000-8000-000000000001");
        private static readonly Guid Sector = Guid.Parse("00080010-0000-4000-8000-000000000002");
        private static readonly Guid Mode = Guid.Parse("00080011-0000-4000-8000-000000000002");
        private static readonly Guid Purpose = Guid.Parse("00080013-0000-4000-8000-000000000001");
        private static readonly Guid City = Guid.Parse("00050005-0000-4000-8000-000000000001");
        private static readonly Guid ContactType = Guid.Parse("00080012-0000-4000-8000-000000000002");
        /// <summary>
        /// Supplied by xUnit through the collection; it provides per-role clients, page fetching
        /// and direct store access.
        /// </summary>
        private readonly WebAppFixture _fixture;

        public CustomerTests(WebAppFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Serialises the anonymous body with JToken and posts it as UTF-8 JSON. The status is not
        /// checked here, so each caller asserts it only where it matters.
        /// </summary>
        internal static Task<HttpResponseMessage> PostJson(HttpClient client, string url, object body)
        {
            return client.PostAsync(url, new StringContent(JToken.FromObject(body).ToString(), Encoding.UTF8, "application/json"));
        }

        /// <summary>
        /// Starts from page 1 with 10 rows, and each (key, value) pair overwrites or adds a form
        /// field; passing ("pageSize","1") and ("page","2") replaces both defaults. It asserts 200
        /// before parsing, so a failing grid call stops the test here rather than at a JSON parse
        /// error.
        /// </summary>
        internal static async Task<JObject> Grid(HttpClient client, string url, params (string, string)[] fields)
        {
            var form = new Dictionary<string, string> { { "page", "1" }, { "pageSize", "10" } };
            foreach (var (key, value) in fields) form[key] = value;
            var response = await client.PostAsync(url, new FormUrlEncodedContent(form));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task CustomerIsRegisteredEditedListedAndOpened()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The first post carries no CustomerID, so it creates a record. The reply's Identifier
            // becomes the key used by every later step and by the cleanup.
            var response = await PostJson(client, "/Customer/CustomerPost", new
            {
                Domain = new { CustomerTINNumber = "900800700-1", CustomerName = "Clínica Prueba", CustomerState = true },
                CorporateSectorID = Sector,
                IntegrationModeID = Mode
            });
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var id = (Guid)JObject.Parse(await response.Content.ReadAsStringAsync())["Identifier"];
            // The finally deletes the customer even when an assertion fails, so it cannot leak
            // into the grid or count checks of other tests.
            try
            {
                // Reads the entity straight from the store to confirm that the posted sector and
                // mode keys were resolved to their related records with names.
                var saved = _fixture.Store.Get<Customer<Guid>>(id);
                Assert.Equal("Distribución farmacéutica", saved.CorporateSector.CorporateSectorName);
                Assert.Equal("Plataforma VIE", saved.IntegrationMode.IntegrationModeName);

                // Posting again with the same CustomerID edits the existing record instead of
                // adding a second one; the state change to false is what the next assertion
                // checks.
                response = await PostJson(client, "/Customer/CustomerPost", new
                {
                    Domain = new { CustomerID = id, CustomerTINNumber = "900800700-1", CustomerName = "Clínica Prueba Norte", CustomerState = false },
                    CorporateSectorID = Sector,
                    IntegrationModeID = Mode
                });
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.False(_fixture.Store.Get<Customer<Guid>>(id).CustomerState);

                // The filter keeps customers whose mode name contains 'VIE', sorted by name
                // descending. Exactly two rows are expected: "Clínica Prueba Norte" comes before
                // "Clínica Las Américas" because 'P' sorts after 'L'.
                var list = await Grid(client, "/Customer/GetListCustomer", ("sort", "CustomerName-desc"), ("filter", "IntegrationModeName~contains~'VIE'"));
                Assert.Equal(new[] { "Clínica Prueba Norte", "Clínica Las Américas" }, list["Data"].Select(r => (string)r["CustomerName"]));

                // The view page must link to the register route in edit mode (trailing /true).
                // That page must show the edited name, the sector option, and a link to the
                // address index for this customer.
                var page = await _fixture.Page(client, "/Customer/ViewCustomer?Id=" + id);
                Assert.Contains("/Customer/CustomerRegister/" + id + "/true", page);
                var register = await _fixture.Page(client, "/Customer/CustomerRegister/" + id + "/true");
                Assert.Contains("value=\"Clínica Prueba Norte\"", register);
                Assert.Contains("<option value=\"" + Sector + "\">Distribución farmacéutica</option>", register);
                Assert.Contains("/Customer/IndexAddress/" + id + "/true", register);
                // An empty GUID renders the blank form used for a new customer.
                var blank = await _fixture.Page(client, "/Customer/CustomerGet?Id=" + Guid.Empty);
                Assert.Contains("Nuevo cliente", blank);
            }
            finally
            {
                _fixture.Store.Delete<Customer<Guid>>(id);
            }
        }

        /// <summary>
        /// The first row's TIN is longer than the endpoint accepts, so it yields 400 naming the
        /// field. The second reuses the name of a seeded customer and yields the 505 status with
        /// the duplicate-name message.
        /// </summary>
        [Theory]
        [InlineData("900800700-1234567890123", "Cliente largo", 400, "CustomerTINNumber")]
        [InlineData("811017810-1", "Clínica Las Américas", 505, "Ya existe un registro con el nombre Clínica Las Américas")]
        public async Task InvalidOrDuplicateCustomerIsNotSaved(string tin, string name, int status, string message)
        {
            var before = _fixture.Store.All<Customer<Guid>>().Count;
            var response = await PostJson(_fixture.ClientFor("DALTETECAdmin"), "/Customer/CustomerPost", new
            {
                Domain = new { CustomerTINNumber = tin, CustomerName = name },
                CorporateSectorID = Sector,
                IntegrationModeID = Mode
            });

            Assert.Equal(status, (int)response.StatusCode);
            Assert.Contains(message, await response.Content.ReadAsStringAsync());
            // An unchanged count proves the rejected post wrote nothing to the store.
            Assert.Equal(before, _fixture.Store.All<Customer<Guid>>().Count);
        }

        [Fact]
        public async Task CustomerIsDeletedButUserRoleSeesNoDeleteButton()
        {
            // Adds the customer straight to the store, so only the delete path goes through the
            // screens.
            var added = _fixture.Store.Add(new Customer<Guid> { CustomerName = "Cliente a eliminar" });
            var admin = await _fixture.Page(_fixture.ClientFor("DALTETECAdmin"), "/Customer/Index");
            var user = await _fixture.Page(_fixture.ClientFor("DALTETECUser"), "/Customer/Index");
            // The admin index carries a delete template with a {CustomerID} placeholder, while the
            // user-role page must not contain the delete URL anywhere.
            Assert.Contains("data-delete=\"/Customer/Delete?Id={CustomerID}\"", admin);
            Assert.DoesNotContain("/Customer/Delete", user);

            // Delete is a POST with the key in the query and no body; afterwards the store returns
            // null for that key.
            var response = await _fixture.ClientFor("DALTETECAdmin").PostAsync("/Customer/Delete?Id=" + added.CustomerID, null);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Null(_fixture.Store.Get<Customer<Guid>>(added.CustomerID));
        }

        [Fact]
        public async Task AddressIsAddedEditedListedPageByPageAndDeleted()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The parent customer, purpose and city keys travel beside the Domain object. The
            // reply's Domain echoes the assigned CustomerAddressID, which must not be empty.
            var response = await PostJson(client, "/Customer/CustomerAddress", new
            {
                Domain = new { CustomerAddressDescription = "Bodega", AddressNumber = "Carrera 50 # 10-20", PostalCode = "050021" },
                CustomerID = Hospital,
                PurposeID = Purpose,
                CityIDAddress = City
            });
            var id = (Guid)JObject.Parse(await response.Content.ReadAsStringAsync())["Domain"]["CustomerAddressID"];
            Assert.NotEqual(Guid.Empty, id);
            try
            {
                // Edits the same address. Its status is not checked, because the form fetched next
                // shows whether the change took.
                await PostJson(client, "/Customer/CustomerAddress", new
                {
                    Domain = new { CustomerAddressID = id, CustomerAddressDescription = "Bodega norte", AddressNumber = "Carrera 50 # 10-20", PostalCode = "050021" },
                    CustomerID = Hospital,
                    PurposeID = Purpose,
                    CityIDAddress = City
                });
                // The form route takes the customer key, then the address key, and must show the
                // new description and the city option.
                var form = await _fixture.Page(client, "/Customer/CustomerAddress/" + Hospital + "/" + id);
                Assert.Contains("value=\"Bodega norte\"", form);
                Assert.Contains("<option value=\"" + City + "\">Medellín</option>", form);

                // Page 2 of one row each: the service's page is not paged again.
                var list = await Grid(client, "/Customer/GetListAddress", ("itemId", Hospital.ToString()), ("pageSize", "1"), ("page", "2"), ("sort", "CustomerAddressDescription-asc"));
                // Total is 2: the seeded "Sede principal" plus the new "Bodega norte". Sorted
                // ascending with one row per page, page 2 holds only "Sede principal".
                Assert.Equal(2, (int)list["Total"]);
                Assert.Equal("Sede principal", (string)list["Data"].Single()["CustomerAddressDescription"]);
                list = await Grid(client, "/Customer/GetListAddress", ("itemId", Hospital.ToString()), ("filter", "PurposeName~contains~'entrega'"));
                // The purpose filter, with default paging, still matches both addresses, so Total
                // stays 2.
                Assert.Equal(2, (int)list["Total"]);
            }
            finally
            {
                // Deletion asserts OK even on the failure path. The store check after the finally
                // runs only when the test body completed.
                var delete = await client.PostAsync("/Customer/DeleteAddress?ID=" + id, null);
                Assert.Equal(HttpStatusCode.OK, delete.StatusCode);
            }
            Assert.Null(_fixture.Store.Get<CustomerAddress<Guid>>(id));
        }

        [Fact]
        public async Task ContactIsAddedEditedListedAndDeleted()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The contact's parent customer and contact type are sent beside the Domain object,
            // like the address post; the new key comes back in the reply's Domain.
            var response = await PostJson(client, "/Customer/CustomerContact", new
            {
                Domain = new { CustomerContactDecripcion = "Tesorería", CustomerContactNumber = "604 000 0000", CustomerContactAdress = "tesoreria@sanvicente.example" },
                CustomerID = Hospital,
                ContactTypeID = ContactType
            });
            var id = (Guid)JObject.Parse(await response.Content.ReadAsStringAsync())["Domain"]["CustomerContactID"];
            try
            {
                // The edit sends only the description and the principal flag under the same key;
                // the form fetched next confirms the new description.
                await PostJson(client, "/Customer/CustomerContact", new
                {
                    Domain = new { CustomerContactID = id, CustomerContactDecripcion = "Tesorería general", CustomerContactPrincipal = true },
                    CustomerID = Hospital,
                    ContactTypeID = ContactType
                });
                var form = await _fixture.Page(client, "/Customer/CustomerContact/" + Hospital + "/" + id);
                Assert.Contains("value=\"Tesorería general\"", form);
                Assert.Contains("<option value=\"" + ContactType + "\">Facturación</option>", form);

                // Contacts are listed through /Customer/GetList. Single fails if any other contact
                // of this hospital also matches 'factura', so only the edited contact may match.
                var list = await Grid(client, "/Customer/GetList", ("itemId", Hospital.ToString()), ("filter", "ContactTypeName~contains~'factura'"));
                Assert.Equal("Tesorería general", (string)list["Data"].Single()["CustomerContactDecripcion"]);
                // The hospital's contacts index, in edit mode, must embed the grid URL for that
                // hospital.
                Assert.Contains("/Customer/ContactsGrid?Id=" + Hospital, await _fixture.Page(client, "/Customer/IndexContacts/" + Hospital + "/true"));
            }
            finally
            {
                // The delete status is not asserted; the store check below confirms that the
                // contact is gone.
                await client.PostAsync("/Customer/DeleteContact?ID=" + id, null);
            }
            Assert.Null(_fixture.Store.Get<CustomerContact<Guid>>(id));
        }
    }
}
