/*
 * Drives the web application end to end through HTTP clients logged in under named roles, checking
 * both the HTML that screens render and the JSON that grid and save actions return. It covers the
 * own company record, its addresses, contacts and feature settings, and suppliers with their
 * approval, categories, tab rows and evaluation formula. Each test reads or changes rows in the
 * fixture's shared store, then compares the store with the responses. Tests that change seeded
 * rows restore or delete them in finally blocks, because every test in the "web" collection sees
 * the same store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.Feature;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Supplier;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// Own company (record, addresses, contacts, feature settings) and suppliers (list, approval,
    /// categories, certifications, contacts, addresses, evaluation formula).
    /// </summary>
    [Collection("web")]
    public class CompanySupplierTests
    {
        /// <summary>
        /// Ids of rows the store must already hold before any test runs. The URLs pair them, as in
        /// /SupplierSystem/Index/{Link1}/{Supplier1}, where Link1 is the company–supplier link of
        /// Supplier1.
        /// </summary>
        private static readonly Guid CompanyID = Guid.Parse("6f1c2b7e-3d4a-4c5b-9e8f-0a1b2c3d4e5f");
        private static readonly Guid Supplier1 = Guid.Parse("00070030-0000-4000-8000-000000000001");
        private static readonly Guid Supplier3 = Guid.Parse("00070030-0000-4000-8000-000000000003");
        private static readonly Guid Link1 = Guid.Parse("00070031-0000-4000-8000-000000000001");
        private static readonly Guid Link3 = Guid.Parse("00070031-0000-4000-8000-000000000003");
        private static readonly Guid Cali = Guid.Parse("00070016-0000-4000-8000-000000000001");
        private static readonly Guid Barranquilla = Guid.Parse("00070016-0000-4000-8000-000000000002");
        private static readonly Guid Fiscal = Guid.Parse("00070013-0000-4000-8000-000000000001");
        private static readonly Guid Delivery = Guid.Parse("00070013-0000-4000-8000-000000000002");
        private static readonly Guid Phone = Guid.Parse("00070017-0000-4000-8000-000000000001");
        private static readonly Guid Email = Guid.Parse("00070017-0000-4000-8000-000000000002");
        private static readonly Guid Technology = Guid.Parse("00070018-0000-4000-8000-000000000002");
        private static readonly Guid Iso14001 = Guid.Parse("00070019-0000-4000-8000-000000000002");
        private static readonly Guid FormulaSetting = Guid.Parse("00070022-0000-4000-8000-000000000001");

        /// <summary>
        /// Shared by every test in the "web" collection, and xUnit does not run tests of one
        /// collection in parallel. A test can therefore change a seeded row, provided it puts that
        /// row back before it ends.
        /// </summary>
        private readonly WebAppFixture _fixture;

        public CompanySupplierTests(WebAppFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Turns an anonymous object into a UTF-8 JSON body via JObject, keeping property names as
        /// declared, so nested objects such as Domain arrive as nested JSON.
        /// </summary>
        private static StringContent Json(object body)
        {
            return new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Builds a form-encoded grid request for the first page of 10 rows. Filter uses the
        /// Field~operator~'value' syntax and sort uses Field-asc or Field-desc; empty strings mean
        /// no filter or sort. itemId is sent only when given, and the supplier tab lists use it to
        /// scope rows to one supplier.
        /// </summary>
        private static FormUrlEncodedContent Grid(string filter = "", string sort = "", string itemId = null)
        {
            var fields = new Dictionary<string, string> { { "page", "1" }, { "pageSize", "10" }, { "sort", sort }, { "filter", filter } };
            if (itemId != null) fields["itemId"] = itemId;
            return new FormUrlEncodedContent(fields);
        }

        /// <summary>
        /// Asserts 200 before parsing, so a failing action fails the test on its status code
        /// instead of on a JSON parse error of an error page.
        /// </summary>
        private static async Task<JObject> Read(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task OwnCompanyIsShownAndEditedOnTheAdminScreen()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Captured before any edit; the finally block writes it back so later tests see the
            // seeded company again.
            var original = _fixture.Store.Get<Company<Guid>>(CompanyID);
            try
            {
                var index = await _fixture.Page(client, "/CompanySystem/Index");
                Assert.Contains($"<dd>{original.CompanyName}</dd>", index);
                Assert.Contains($"<dd>{original.CompanyType.CompanyTypeName}</dd>", index);
                // The page shows "addresses / contacts" as counts, computed here from the store at
                // this moment, so rows left behind by another test would change the expected text
                // too.
                Assert.Contains($"<dd>{_fixture.Store.All<CompanyAddress<Guid>>().Count(a => a.CompanyID == CompanyID)} / {_fixture.Store.All<CompanyContact<Guid>>().Count(c => c.CompanyID == CompanyID)}</dd>", index);
                var partial = await _fixture.Page(client, "/CompanySystem/Company/true");
                Assert.Contains($"<option value=\"{original.CorporateSector.CorporateSectorID}\" selected=\"selected\">{original.CorporateSector.CorporateSectorName}</option>", partial);
                Assert.Contains($"data-load=\"/CompanyAddress/Index/{CompanyID}/true\"", partial);

                // The type, license and sector are posted as separate ids beside Domain; the
                // asserts below check that the stored company resolves each id to the named
                // related row.
                var saved = await Read(await client.PostAsync("/CompanySystem/Company", Json(new
                {
                    Domain = new { CompanyID, CompanyName = "Galsavel Editada", CompanyTINNumber = "900123456-1", CompanyQuantityEmployees = 300, CompanyContractEndDate = "2027-06-30" },
                    CompanyTypeID = Guid.Parse("00070010-0000-4000-8000-000000000002"),
                    CompanyTypeLicenseID = Guid.Parse("00070011-0000-4000-8000-000000000002"),
                    CorporateSectorID = Guid.Parse("00070012-0000-4000-8000-000000000002")
                })));
                Assert.Equal("Galsavel Editada", (string)saved["Domain"]["CompanyName"]);
                var stored = _fixture.Store.Get<Company<Guid>>(CompanyID);
                Assert.Equal(300, stored.CompanyQuantityEmployees);
                Assert.Equal("Distribuidora", stored.CompanyType.CompanyTypeName);
                Assert.Equal("Servicios", stored.CorporateSector.CorporateSectorName);
                Assert.Equal("Licencia básica", stored.CompanyTypeLicense.TypeLicenseName);
                // A new company under a name another company has is refused as a failure.
                var refused = await client.PostAsync("/CompanySystem/Company", Json(new { Domain = new { CompanyName = "Galsavel Editada" } }));
                Assert.Equal(HttpStatusCode.InternalServerError, refused.StatusCode);
            }
            finally
            {
                // Restores name, counts, dates and related rows in one update, whether the asserts
                // passed or not.
                _fixture.Store.Update(original);
            }
        }

        [Fact]
        public async Task OwnCompanyIsEditedOnTheWebSiteFormWithItsAntiforgeryToken()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var original = _fixture.Store.Get<Company<Guid>>(CompanyID);
            try
            {
                Assert.Contains("data-load=\"/Company/AddCompany\"", await _fixture.Page(client, "/Company/Index"));
                var form = await _fixture.Page(client, "/Company/AddCompany");
                Assert.Contains($"value=\"{original.CompanyName}\"", form);
                // Reads the antiforgery token from the hidden input. The pattern depends on the
                // attribute order name, type, value, and it yields an empty string if the markup
                // changes.
                var token = Regex.Match(form, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
                var fields = new Dictionary<string, string>
                {
                    { "Domain.CompanyID", CompanyID.ToString() }, { "Domain.CompanyName", "Galsavel Web" }, { "Domain.CompanyTINNumber", "900123456-1" },
                    { "CompanyTypeID", "00070010-0000-4000-8000-000000000001" }, { "CompanyTypeLicenseID", "00070011-0000-4000-8000-000000000001" },
                    { "CorporateSectorID", "00070012-0000-4000-8000-000000000001" }, { "Domain.CompanyContractInitialDate", "2025-02-01" }
                };

                // Posts the same fields first without a token to show the action answers 400 and
                // leaves the stored name unchanged.
                var refused = await client.PostAsync("/Company/AddCompany", new FormUrlEncodedContent(fields));
                Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
                Assert.Equal(original.CompanyName, _fixture.Store.Get<Company<Guid>>(CompanyID).CompanyName);

                // The token comes from a form fetched by this same client, so the second post is
                // accepted and the values are saved.
                fields["__RequestVerificationToken"] = token;
                await Read(await client.PostAsync("/Company/AddCompany", new FormUrlEncodedContent(fields)));
                var stored = _fixture.Store.Get<Company<Guid>>(CompanyID);
                Assert.Equal("Galsavel Web", stored.CompanyName);
                Assert.Equal(new DateTime(2025, 2, 1), stored.CompanyContractInitialDate);
            }
            finally
            {
                _fixture.Store.Update(original);
            }
        }

        [Fact]
        public async Task CompanyAddressesAreAddedListedEditedAndDeleted()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Stays empty until the new row's id is known and is reset after a successful delete,
            // so the finally block removes a row only when the test stopped partway.
            var added = Guid.Empty;
            try
            {
                Assert.Contains("data-url=\"/CompanyAddress/GetList\"", await _fixture.Page(client, $"/CompanyAddress/Index/{CompanyID}/true"));
                Assert.Contains("Nueva dirección", await _fixture.Page(client, $"/CompanyAddress/Address?Id={CompanyID}"));
                await Read(await client.PostAsync("/CompanyAddress/AddAddress", Json(new
                {
                    Domain = new { CompanyID, CompanyAddressDescription = "Bodega sur", AddressNumber = "Carrera 7 # 1-10", PostalCode = "110001", City = new { CityID = Barranquilla }, PrincipalForContry = true },
                    PurposeID = Delivery
                })));
                // The filter matches city names case-insensitively on 'barranq'. A Total of 1
                // holds only while no other address of the company is in that city.
                var list = await Read(await client.PostAsync("/CompanyAddress/GetList", Grid("CityName~contains~'barranq'", "CompanyAddressDescription-asc")));
                Assert.Equal(1, (int)list["Total"]);
                added = (Guid)list["Data"][0]["CompanyAddressID"];
                // The purpose id sent as Delivery must resolve to the purpose named Entrega.
                Assert.Equal("Entrega", (string)list["Data"][0]["Purpose"]["PurposeName"]);

                var edit = await _fixture.Page(client, $"/CompanyAddress/Address/{CompanyID}/{added}");
                Assert.Contains("value=\"Bodega sur\"", edit);
                Assert.Contains("data-post=\"/CompanyAddress/UpdateAddress\"", edit);
                // The purpose and the country flag chosen on the form are kept on update.
                await Read(await client.PostAsync("/CompanyAddress/UpdateAddress", Json(new
                {
                    Domain = new { CompanyAddressID = added, CompanyID, CompanyAddressDescription = "Bodega norte", AddressNumber = "Carrera 7 # 1-10", PostalCode = "110001", City = new { CityID = Cali }, PrincipalForContry = true },
                    PurposeID = Fiscal
                })));
                var stored = _fixture.Store.Get<CompanyAddress<Guid>>(added);
                Assert.Equal("Bodega norte", stored.CompanyAddressDescription);
                Assert.Equal("Fiscal", stored.Purpose.PurposeName);
                Assert.True(stored.PrincipalForContry);

                // Deletion is a GET; the store lookup afterwards returns null once the row is
                // gone.
                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync($"/CompanyAddress/DeleteAddress/{added}")).StatusCode);
                Assert.Null(_fixture.Store.Get<CompanyAddress<Guid>>(added));
                added = Guid.Empty;
            }
            finally
            {
                if (added != Guid.Empty) _fixture.Store.Delete<CompanyAddress<Guid>>(added);
            }
        }

        [Fact]
        public async Task CompanyContactsAreAddedListedEditedAndDeleted()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var added = Guid.Empty;
            try
            {
                Assert.Contains("data-url=\"/CompanyContacts/GetList\"", await _fixture.Page(client, $"/CompanyContacts/Index/{CompanyID}/true"));
                Assert.Contains("data-post=\"/CompanyContacts/AddContact\"", await _fixture.Page(client, $"/CompanyContacts/Contacts?Id={CompanyID}"));
                await Read(await client.PostAsync("/CompanyContacts/AddContact", Json(new
                {
                    Domain = new { CompanyID, CompanyContactDecripcion = "Compras", CompanyContactAdress = "compras@galsavel.local", CompanyContactNumber = "601 555 0199" },
                    ContactTypeIDCompany = Email
                })));
                // Filters on the contact type name, so a Total of 1 requires the added contact to
                // be the only company contact of that type.
                var list = await Read(await client.PostAsync("/CompanyContacts/GetList", Grid("ContactTypeName~contains~'corporativo'")));
                Assert.Equal(1, (int)list["Total"]);
                added = (Guid)list["Data"][0]["CompanyContactID"];

                Assert.Contains("value=\"Compras\"", await _fixture.Page(client, $"/CompanyContacts/Contacts/{CompanyID}/{added}"));
                await Read(await client.PostAsync("/CompanyContacts/UpdateContact", Json(new
                {
                    Domain = new { CompanyContactID = added, CompanyID, CompanyContactDecripcion = "Compras y pagos", CompanyContactAdress = "compras@galsavel.local", CompanyContactNumber = "601 555 0199" },
                    ContactTypeIDCompany = Phone
                })));
                var stored = _fixture.Store.Get<CompanyContact<Guid>>(added);
                Assert.Equal("Compras y pagos", stored.CompanyContactDecripcion);
                // The changed ContactTypeIDCompany, Phone, must resolve to the type named Línea
                // fija, showing the update rebinds the type and not only the text fields.
                Assert.Equal("Línea fija", stored.ContactType.ContactTypeName);

                Assert.Equal(HttpStatusCode.OK, (await client.GetAsync($"/CompanyContacts/DeleteContact/{added}")).StatusCode);
                Assert.Null(_fixture.Store.Get<CompanyContact<Guid>>(added));
                added = Guid.Empty;
            }
            finally
            {
                if (added != Guid.Empty) _fixture.Store.Delete<CompanyContact<Guid>>(added);
            }
        }

        [Fact]
        public async Task FeatureSettingValueIsChangedThroughTheBatchPost()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // A throwaway setting with a distinct name, so the filter below finds exactly this
            // row; the finally block deletes it.
            var setting = _fixture.Store.Add(new FeatureConfigurationCompany<Guid> { Key = "PruebaIssue7", FeatureConfigurationName = "Prueba de ajuste", FeatureConfigurationCompanyValue = "0" });
            try
            {
                Assert.Contains("data-load=\"/FeatureConfigurationCompany/GridFeatureConfigurationCompany\"", await _fixture.Page(client, "/FeatureConfigurationCompany/Index"));
                Assert.Contains("data-url=\"/FeatureConfigurationCompany/GetList\"", await _fixture.Page(client, "/FeatureConfigurationCompany/GridFeatureConfigurationCompany"));
                var list = await Read(await client.PostAsync("/FeatureConfigurationCompany/GetList", Grid("FeatureConfigurationName~contains~'prueba de'")));
                Assert.Equal(setting.FeatureConfigurationCompanyID, (Guid)list["Data"].Single()["FeatureConfigurationCompanyID"]);
                // The edit form names its inputs models[0].Field, which lets the batch update bind
                // a list of settings from one post.
                Assert.Contains("name=\"models[0].FeatureConfigurationCompanyValue\" value=\"0\"",
                    await _fixture.Page(client, $"/FeatureConfigurationCompany/FeatureConfigurationCompanyGet?Id={setting.FeatureConfigurationCompanyID}"));

                // Only the id and the new value are posted; the Key check below shows fields left
                // out of the post keep their stored values.
                var response = await client.PostAsync("/FeatureConfigurationCompany/UpdateFeatureConfigurationCompany", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "models[0].FeatureConfigurationCompanyID", setting.FeatureConfigurationCompanyID.ToString() }, { "models[0].FeatureConfigurationCompanyValue", "1" }
                }));
                // The action answers with the JSON string OK, quotes included, not with an object.
                Assert.Equal("\"OK\"", await response.Content.ReadAsStringAsync());
                var stored = _fixture.Store.Get<FeatureConfigurationCompany<Guid>>(setting.FeatureConfigurationCompanyID);
                Assert.Equal("1", stored.FeatureConfigurationCompanyValue);
                Assert.Equal("PruebaIssue7", stored.Key);
            }
            finally
            {
                _fixture.Store.Delete<FeatureConfigurationCompany<Guid>>(setting.FeatureConfigurationCompanyID);
            }
        }

        [Fact]
        public async Task SuppliersAreListedAndTheirPageShowsTheEvaluation()
        {
            // Runs as the user role to show that listing suppliers and opening a supplier page
            // need no admin rights.
            var client = _fixture.ClientFor("DALTETECUser");
            Assert.Contains("<a href=\"/SupplierSystem/ViewSupplier\">Proveedores</a>", await _fixture.Page(client, "/"));
            var page = await _fixture.Page(client, "/SupplierSystem/ViewSupplier");
            Assert.Contains("data-url=\"/SupplierSystem/ReadViewSupplier\"", page);
            // The grid row link is a template filled per row from CompanySupplierID and
            // Supplier.SupplierID.
            Assert.Contains("/SupplierSystem/Index/{CompanySupplierID}/{Supplier.SupplierID}", page);
            Assert.Contains("data-url=\"/SupplierSystem/ReadViewCompanySupplier\"", await _fixture.Page(client, "/SupplierSystem/ViewSupplierCreate"));

            // Only Supplier1's link matches 'andinos' among approved suppliers; Single fails if
            // the filter returns none or several.
            var approved = await Read(await client.PostAsync("/SupplierSystem/ReadViewSupplier", Grid("SupplierName~contains~'andinos'", "Supplier.SupplierName-desc")));
            Assert.Equal(Link1, (Guid)approved["Data"].Single()["CompanySupplierID"]);
            // Filters on SupplierState false, so the list must include the pending Supplier3 and
            // leave out Supplier1.
            var all = await Read(await client.PostAsync("/SupplierSystem/ReadViewCompanySupplier", Grid("SupplierState~eq~false")));
            Assert.Contains(all["Data"], r => (Guid)r["SupplierID"] == Supplier3);
            Assert.DoesNotContain(all["Data"], r => (Guid)r["SupplierID"] == Supplier1);

            // Certification 15 + category 10 + 10 for each of the two flexible conditions.
            var supplierPage = await _fixture.Page(client, $"/SupplierSystem/Index/{Link1}/{Supplier1}");
            Assert.Contains("<strong id=\"Evaluation\">45</strong>", supplierPage);
            Assert.Contains($"/SupplierSystem/IndexCertification/{Supplier1}/true", supplierPage);
            var tab = await _fixture.Page(client, $"/SupplierSystem/Supplier/{Link1}/true");
            Assert.Contains("<h2>Suministros Andinos S.A.S.</h2>", tab);
            // The supplier tab renders the supplier's name as a heading and its details as
            // definition-list entries.
            Assert.Contains("<dd>Premio a la calidad</dd>", tab);
        }

        [Fact]
        public async Task PendingSupplierIsApprovedAndMovesToTheApprovedList()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            try
            {
                Assert.Contains("data-url=\"/SupplierSystem/GetListCompanySupplierPendding\"", await _fixture.Page(client, "/SupplierSystem/ApprovalGrid"));
                // Link3 starts as a pending link; the finally block puts it back into that state.
                var pending = await Read(await client.PostAsync("/SupplierSystem/GetListCompanySupplierPendding", Grid("SupplierName~contains~'del norte'")));
                Assert.Equal(Link3, (Guid)pending["Data"].Single()["CompanySupplierID"]);
                // A second pending list keyed by supplier rather than by link; it must hold
                // Supplier3 and not the approved Supplier1.
                var suppliers = await Read(await client.PostAsync("/SupplierSystem/GetListSupplierPendding", Grid()));
                Assert.Contains(suppliers["Data"], r => (Guid)r["SupplierID"] == Supplier3);
                Assert.DoesNotContain(suppliers["Data"], r => (Guid)r["SupplierID"] == Supplier1);
                var form = await _fixture.Page(client, $"/SupplierSystem/SupplierApprove?Id={Link3}");
                Assert.Contains("<strong>Logística del Norte S.A.</strong>", form);
                Assert.Contains("<button id=\"btnAprobar\">Aprobar</button>", form);

                // Identifier and Domain.CompanySupplierID both carry Link3; CompanySupplierState
                // true moves the link from the pending list to the approved list.
                await Read(await client.PostAsync("/SupplierSystem/CompanySupplierApprove", Json(new { Identifier = Link3, Domain = new { CompanySupplierID = Link3, CompanySupplierState = true } })));
                // After approval the same pending filter returns zero rows, and the approved list
                // returns Supplier3 nested under Supplier.
                Assert.Equal(0, (int)(await Read(await client.PostAsync("/SupplierSystem/GetListCompanySupplierPendding", Grid("SupplierName~contains~'del norte'"))))["Total"]);
                var approved = await Read(await client.PostAsync("/SupplierSystem/ReadViewSupplier", Grid("SupplierName~contains~'norte'")));
                Assert.Equal(Supplier3, (Guid)approved["Data"].Single()["Supplier"]["SupplierID"]);
            }
            finally
            {
                // Setting the state back to false makes Link3 pending again for
                // ApproveButtonIsHiddenForTheUserRole and any rerun.
                var link = _fixture.Store.Get<CompanySupplier<Guid>>(Link3);
                link.CompanySupplierState = false;
                _fixture.Store.Update(link);
            }
        }

        [Fact]
        public async Task ApproveButtonIsHiddenForTheUserRole()
        {
            // The user role still sees the pending supplier's form, but the rendered page holds no
            // approve button.
            var form = await _fixture.Page(_fixture.ClientFor("DALTETECUser"), $"/SupplierSystem/SupplierApprove?Id={Link3}");
            Assert.Contains("<strong>Logística del Norte S.A.</strong>", form);
            Assert.DoesNotContain("btnAprobar", form);
        }

        [Fact]
        public async Task SupplierCategoryIsAddedListedRefusedTwiceAndDeleted()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var added = Guid.Empty;
            try
            {
                Assert.Contains($"data-load=\"/SupplierSystem/CategoryGrid?Id={Supplier1}\"", await _fixture.Page(client, $"/SupplierSystem/SupplierCategory/{Supplier1}/true"));
                Assert.Contains("data-url=\"/SupplierSystem/ReadCategory\"", await _fixture.Page(client, $"/SupplierSystem/CategoryGrid?Id={Supplier1}"));
                // Reused for both posts; a Guid.Empty id in Domain marks the row as new.
                var body = new { SupplierID = Supplier1, CategoryID = Technology, Domain = new { SupplierCategoryID = Guid.Empty } };
                added = (Guid)(await Read(await client.PostAsync("/SupplierSystem/AddCategory", Json(body))))["Domain"]["SupplierCategoryID"];
                var list = await Read(await client.PostAsync("/SupplierSystem/ReadCategory", Grid("", "Category.CategoryName-desc", Supplier1.ToString())));
                // Sorted by category name descending, the list must be exactly Tecnología then
                // Papelería, so Supplier1 must hold only Papelería before this test.
                Assert.Equal(new[] { "Tecnología", "Papelería" }, list["Data"].Select(r => (string)r["Category"]["CategoryName"]));

                // A second post of the same supplier and category is answered with status code 505
                // and a plain-text message, and no second row is added.
                var twice = await client.PostAsync("/SupplierSystem/AddCategory", Json(body));
                Assert.Equal(505, (int)twice.StatusCode);
                Assert.Equal("El proveedor ya tiene esta categoría", await twice.Content.ReadAsStringAsync());

                // Deletion is a POST with the id in the query string and no body.
                Assert.Equal("\"OK\"", await (await client.PostAsync($"/SupplierSystem/DeleteCategory?ID={added}", null)).Content.ReadAsStringAsync());
                Assert.Null(_fixture.Store.Get<SupplierCategory<Guid>>(added));
            }
            finally
            {
                // Deletes only when the row is still there, so a delete the test already made is
                // not repeated.
                if (_fixture.Store.Get<SupplierCategory<Guid>>(added) != null) _fixture.Store.Delete<SupplierCategory<Guid>>(added);
            }
        }

        /// <summary>
        /// Each array holds ten values in the order of the theory's parameters. The edited row
        /// differs from the new row in the checked field, and in type, purpose or city where a row
        /// has one.
        /// </summary>
        public static IEnumerable<object[]> SupplierTabs()
        {
            // tab, grid partial, list action, form action, id field, new row, edited row, check
            yield return new object[] { "IndexCertification", "CertificationGrid", "GetListCertification", "SupplierCertification", "SupplierCertificationID", "DeleteCertification",
                new { CertificationID = Iso14001, Domain = new { SupplierCertificationValidity = "2030-01-31" } },
                new { CertificationID = Iso14001, Domain = new { SupplierCertificationValidity = "2031-01-31" } }, "SupplierCertificationValidity", "2031-01-31" };
            yield return new object[] { "IndexContacts", "ContactsGrid", "GetList", "SupplierContact", "SupplierContactID", "DeleteContact",
                new { ContactTypeID = Email, Domain = new { SupplierContactDecripcion = "Cartera", SupplierContactAdress = "cartera@andinos.local", SupplierContactNumber = "604 555 0102" } },
                new { ContactTypeID = Phone, Domain = new { SupplierContactDecripcion = "Cartera y cobros", SupplierContactAdress = "cartera@andinos.local", SupplierContactNumber = "604 555 0102" } }, "SupplierContactDecripcion", "Cartera y cobros" };
            yield return new object[] { "IndexAddress", "AddressGrid", "GetListAddress", "SupplierAddress", "SupplierAddressID", "DeleteAddress",
                new { PurposeID = Fiscal, CityIDAddress = Cali, Domain = new { SupplierAddressDescription = "Oficina", AddressNumber = "Calle 26 # 68-10", PostalCode = "111071" } },
                new { PurposeID = Delivery, CityIDAddress = Barranquilla, Domain = new { SupplierAddressDescription = "Oficina central", AddressNumber = "Calle 26 # 68-10", PostalCode = "111071" } }, "SupplierAddressDescription", "Oficina central" };
        }

        [Theory]
        [MemberData(nameof(SupplierTabs))]
        public async Task SupplierTabRowIsAddedEditedListedAndDeleted(string tab, string gridView, string list, string form, string idField, string delete, object newRow, object editedRow, string field, string editedValue)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Counted before any change, so the later totals can be compared with Supplier1's
            // seeded rows whatever their number.
            var before = (int)(await Read(await client.PostAsync($"/SupplierSystem/{list}", Grid(itemId: Supplier1.ToString()))))["Total"];
            Assert.Contains($"data-load=\"/SupplierSystem/{gridView}?Id={Supplier1}\"", await _fixture.Page(client, $"/SupplierSystem/{tab}/{Supplier1}/true"));
            Assert.Contains($"data-url=\"/SupplierSystem/{list}\" data-extra=\"itemId={Supplier1}\"", await _fixture.Page(client, $"/SupplierSystem/{gridView}?Id={Supplier1}"));
            // The new-row form carries the supplier it belongs to.
            var newForm = await _fixture.Page(client, $"/SupplierSystem/{form}?Id={Supplier1}");
            Assert.Contains($"name=\"SupplierID\" value=\"{Supplier1}\"", newForm);
            Assert.Contains($"<form data-keep-id data-post=\"/SupplierSystem/{form}\">", newForm);

            var row = JObject.FromObject(newRow);
            // The anonymous rows carry no SupplierID; it is added at the top level, where the
            // new-row form places it.
            row["SupplierID"] = Supplier1;
            var saved = await Read(await client.PostAsync($"/SupplierSystem/{form}", new StringContent(row.ToString(), Encoding.UTF8, "application/json")));
            // The saved row's id comes back inside Domain under the tab's own id field name.
            var id = (Guid)saved["Domain"][idField];
            try
            {
                var edit = await _fixture.Page(client, $"/SupplierSystem/{form}/{Supplier1}/{id}");
                Assert.Contains($"name=\"Domain.{idField}\" value=\"{id}\"", edit);
                var posted = JObject.FromObject(editedRow);
                // Takes SupplierID from the edit page's hidden field, so the update only works if
                // the edit form still carries the owning supplier.
                posted["SupplierID"] = Guid.Parse(Regex.Match(edit, "name=\"SupplierID\" value=\"([^\"]+)\"").Groups[1].Value);
                // Posting to the same form action with the id set updates the row instead of
                // adding one; the total then rises by exactly one over the whole test.
                posted["Domain"][idField] = id;
                await Read(await client.PostAsync($"/SupplierSystem/{form}", new StringContent(posted.ToString(), Encoding.UTF8, "application/json")));

                var rows = await Read(await client.PostAsync($"/SupplierSystem/{list}", Grid(itemId: Supplier1.ToString())));
                Assert.Equal(before + 1, (int)rows["Total"]);
                var stored = rows["Data"].Single(r => (Guid)r[idField] == id);
                // Newtonsoft parses ISO date strings into Date tokens by default, so the
                // certification validity is formatted back to yyyy-MM-dd; the other checked fields
                // are plain strings.
                Assert.Equal(editedValue, stored[field].Type == JTokenType.Date ? ((DateTime)stored[field]).ToString("yyyy-MM-dd") : (string)stored[field]);

                Assert.Equal("\"OK\"", await (await client.PostAsync($"/SupplierSystem/{delete}?ID={id}", null)).Content.ReadAsStringAsync());
                Assert.Equal(before, (int)(await Read(await client.PostAsync($"/SupplierSystem/{list}", Grid(itemId: Supplier1.ToString()))))["Total"]);
            }
            finally
            {
                // The theory does not track which entity type the row is, so it checks all three
                // types for this id and deletes whichever still holds it.
                if (_fixture.Store.Get<SupplierCertification<Guid>>(id) != null) _fixture.Store.Delete<SupplierCertification<Guid>>(id);
                if (_fixture.Store.Get<SupplierContact<Guid>>(id) != null) _fixture.Store.Delete<SupplierContact<Guid>>(id);
                if (_fixture.Store.Get<SupplierAddress<Guid>>(id) != null) _fixture.Store.Delete<SupplierAddress<Guid>>(id);
            }
        }

        [Fact]
        public async Task EvaluationFormulaIsShownSavedAndAnEmptyOneIsRefused()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The formula lives in a company feature setting; the finally block writes back its
            // seeded value.
            var original = _fixture.Store.Get<FeatureConfigurationCompany<Guid>>(FormulaSetting);
            try
            {
                Assert.Contains("<code id=\"formula\">CertificationWeight + CategoryWeight", await _fixture.Page(client, "/SupplierSystem/GetFormula"));

                // An empty formula is refused with 400 and the text Sin formula.
                var empty = await client.PostAsync("/SupplierSystem/SaveFormula", new FormUrlEncodedContent(new Dictionary<string, string> { { "formula", "" } }));
                Assert.Equal(HttpStatusCode.BadRequest, empty.StatusCode);
                Assert.Equal("Sin formula", await empty.Content.ReadAsStringAsync());

                // A formula naming a variable the evaluator does not know is refused with a
                // message naming it, and the stored setting must stay unchanged.
                var wrong = await client.PostAsync("/SupplierSystem/SaveFormula", new FormUrlEncodedContent(new Dictionary<string, string> { { "formula", "Antiguedad * 2" } }));
                Assert.Contains("Variable desconocida en la formula: Antiguedad", await wrong.Content.ReadAsStringAsync());
                Assert.Equal(original.FeatureConfigurationCompanyValue, _fixture.Store.Get<FeatureConfigurationCompany<Guid>>(FormulaSetting).FeatureConfigurationCompanyValue);

                var saved = await client.PostAsync("/SupplierSystem/SaveFormula", new FormUrlEncodedContent(new Dictionary<string, string> { { "formula", "CategoryWeight * 2" } }));
                Assert.Equal(HttpStatusCode.OK, saved.StatusCode);
                Assert.Contains("<code id=\"formula\">CategoryWeight * 2</code>", await _fixture.Page(client, "/SupplierSystem/GetFormula"));
                // With the saved formula CategoryWeight * 2, Supplier1's category weight of 10
                // gives 20, where the seeded formula gave 45.
                Assert.Contains("<strong id=\"Evaluation\">20</strong>", await _fixture.Page(client, $"/SupplierSystem/Index/{Link1}/{Supplier1}"));
            }
            finally
            {
                _fixture.Store.Update(original);
            }
        }
    }
}
