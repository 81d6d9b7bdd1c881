/*
 * Drives the web application end to end through HTTP clients from WebAppFixture, one per role
 * name, and checks both the returned HTML or JSON and the rows left in the fixture's in-memory
 * Store. Each test follows one bidding flow: screens and grids are fetched, form or multipart
 * posts change a draft or a bidding, and the Store is read back to confirm the change. Tests that
 * write wrap their work in Keep, which snapshots the named tables and on dispose restores them and
 * deletes the test user's BiddingWorkData draft rows. Post, Ok, AssertFault, Grid, Upload and
 * Workbook shape every request, so each test only lists action names and field pairs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ClosedXML.Excel;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Concurrence;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.Product;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// BiddingSystemController's files .10-.24, .Web, Bid and Upload, and ProductSystemController:
    /// the bidding list and screens, the draft and creation of a bidding, invited suppliers,
    /// products (by hand and by file), offers and awards, the export files and the catalogue.
    /// </summary>
    [Collection("web")]
    public class BiddingsTwoTests
    {
        /// <summary>
        /// Builds the seeded row ids from a table number, written as four hex digits, and a row
        /// number padded to twelve decimal digits. For example, Id(1, 1) is
        /// 00140001-0000-4000-8000-000000000001 and Id(11, 3) is
        /// 0014000b-0000-4000-8000-000000000003, so a test can refer to seeded rows by table and
        /// row.
        /// </summary>
        private static Guid Id(int table, int row) => Guid.Parse($"0014{table:x4}-0000-4000-8000-{row:d12}");
        /// <summary>
        /// Bidding is the seeded bidding LIC-1401 that most tests read. Draft is a second seeded
        /// bidding that tests finish or add products to. Category is the category used in list
        /// filters and new drafts.
        /// </summary>
        private static readonly Guid Bidding = Id(1, 1), Draft = Id(1, 2), Category = Id(3, 1);
        /// <summary>
        /// Status id used only as the BiddingStatusID filter. With Category it narrows the bidding
        /// list to LIC-1401.
        /// </summary>
        private static readonly Guid Drafting = Guid.Parse("00000010-0000-4000-8000-000000000001");
        /// <summary>
        /// Shared through the xUnit "web" collection, so every test in the class talks to the same
        /// app and Store; xUnit runs tests of one collection one after another, which is why Keep's
        /// snapshots do not overlap.
        /// </summary>
        private readonly WebAppFixture _fixture;

        public BiddingsTwoTests(WebAppFixture fixture) => _fixture = fixture;

        [Fact]
        public async Task BiddingListOpensFromTheMenuFiltersAndHidesTheNewButtonForUsers()
        {
            // The coordinator role sees the new-bidding button, while the DALTETECUser client on
            // the same page does not; the two clients differ only in the role name passed to
            // ClientFor.
            var client = _fixture.ClientFor("DALTETECCoordinator");
            var shell = await _fixture.Page(client, "/BiddingSystem/BiddingView");
            Assert.Contains("<a href=\"/BiddingSystem/BiddingView\">Licitaciones</a>", shell);
            // With no category or status chosen, the shell loads the list with two Guid.Empty
            // route values.
            Assert.Contains($"data-load=\"/BiddingSystem/Information/{Guid.Empty}/{Guid.Empty}\"", shell);
            Assert.Contains("btnNewBidding", shell);
            Assert.DoesNotContain("btnNewBidding", await _fixture.Page(_fixture.ClientFor("DALTETECUser"), "/BiddingSystem/BiddingView"));
            // The list page echoes its route values back as data-extra, which the grid later posts
            // as form fields.
            var list = await _fixture.Page(client, $"/BiddingSystem/Information/{Category}/{Drafting}");
            Assert.Contains($"data-extra=\"BiddingStatusID={Drafting}&CategoryID={Category}\"", list);
            // Posting the same pair that the list page put in data-extra returns only LIC-1401.
            var rows = await Grid(client, "/BiddingSystem/_ReadBiddingIndex", ("BiddingStatusID", Drafting.ToString()), ("CategoryID", Category.ToString()));
            Assert.Equal(new[] { "LIC-1401" }, rows.Select(r => (string)r["BiddingCode"]));
            // Guid.Empty on both fields still returns rows. The filter and sort strings go through
            // unchanged, and BiddingCode-desc puts LIC-1402 ahead of LIC-1401.
            rows = await Grid(client, "/BiddingSystem/_ReadBiddingIndex", ("BiddingStatusID", Guid.Empty.ToString()), ("CategoryID", Guid.Empty.ToString()), ("filter", "BiddingName~contains~'2027'"), ("sort", "BiddingCode-desc"));
            Assert.Equal("LIC-1402", (string)rows.First()["BiddingCode"]);
            Assert.All(rows, r => Assert.Contains("2027", (string)r["BiddingName"]));
        }


        /// <summary>
        /// Every url and expected text passes through string.Format with the bidding id. A {0} in
        /// either one becomes that id, and entries without {0} are left unchanged.
        /// </summary>
        [Theory]
        [InlineData("/BiddingSystem/BidingSystemMenu?Id={0}", "/BiddingSystem/GetTabBiddingUpdate?Id={0}&Visible=true")]
        [InlineData("/BiddingSystem/Create?Id={0}", "Insumos de laboratorio 2027")]
        [InlineData("/BiddingSystem/BiddingTabs?Id={0}", "La licitación está abierta.")]
        [InlineData("/BiddingSystem/BiddingDetails?Id={0}&Visible=true", "/BiddingSystem/GetProductsNotOffered")]
        [InlineData("/BiddingSystem/InformationModal?Id={0}&Visible=true", "<dd id=\"BiddingStatusName\">Borrador</dd>")]
        [InlineData("/BiddingSystem/Dialog?Id={0}", "/BiddingSystem/Create?Id={0}")]
        [InlineData("/BiddingSystem/_CardBidding?Id={0}&IsPrivate=true", "Licitación privada")]
        [InlineData("/BiddingSystem/_BiddingSummary?Id={0}", "<dd id=\"BiddingCode\">LIC-1401</dd>")]
        [InlineData("/BiddingSystem/GetTabBiddingRead?Id={0}", "<dd id=\"HasLockProducts\">No</dd>")]
        [InlineData("/BiddingSystem/GetTabBiddingUpdate?Id={0}&Visible=true", "LabSur Ltda.")]
        [InlineData("/BiddingSystem/_GenerateDocsToBidding?Id={0}", "Exportar licitación")]
        [InlineData("/BiddingSystem/_BiddingBasesConfiguration?Id={0}", "Bases de la licitación")]
        [InlineData("/BiddingSystem/_BiddingOperationCenterSupplier?Id={0}", "Centros de operación")]
        [InlineData("/BiddingSystem/IndexProducts/{0}/true", "/BiddingSystem/GridProductsPrincipal/{0}/true")]
        [InlineData("/BiddingSystem/GridProductsPrincipal/{0}/true", "/BiddingSystem/GetProductsOffered")]
        [InlineData("/BiddingSystem/GridProductsinoferta/{0}/true", "DeleteBiddingUsed")]
        [InlineData("/BiddingSystem/GetBiddingSupplierView", "estado <span id=\"BiddingStatusName\">Borrador</span>")]
        [InlineData("/BiddingSystem/BiddingSystemReports", "LIC-1401 - Insumos de laboratorio 2027")]
        [InlineData("/BiddingSystem/ShowPartialSupplierOffer", "UploadRehabilitateNotProductMassive")]
        [InlineData("/ProductSystem/ProductExcel/{0}/true", "/ProductSystem/LoadProducts")]
        [InlineData("/ProductSystem/UpdateProducts", "/ProductSystem/LoadProductsUpdate")]
        [InlineData("/ProductSystem/GridExcelProducts", "/ProductSystem/ReadBidding")]
        [InlineData("/ProductSystem/GridUpdate", "/ProductSystem/ReadUpdate")]
        [InlineData("/ProductSystem/GridProductSupplierProduct", "/ProductSystem/ReadViewProductSupplierProduct")]
        public async Task ScreensShowTheBiddingOrTheirForms(string url, string text)
        {
            // Runs as the admin role, which every screen in the list is expected to accept.
            var html = await _fixture.Page(_fixture.ClientFor("DALTETECAdmin"), string.Format(url, Bidding));
            Assert.Contains(string.Format(text, Bidding), html);
        }

        [Fact]
        public async Task FormPostedScreensOpenTheBidding()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // _ReadBidding takes the id as a posted form field, not a query string.
            var read = await client.PostAsync("/BiddingSystem/_ReadBidding", Form(("Id", Bidding.ToString())));
            // The body is HTML-decoded first, so accented text and quotes can be compared as plain
            // characters.
            var html = WebUtility.HtmlDecode(await read.Content.ReadAsStringAsync());
            Assert.Contains("<option value=\"00000010-0000-4000-8000-000000000003\"", html);
            Assert.Contains("/BiddingSystem/GridProductsEdit", html);
            // The edit grid page and the offered-products grid data are joined before the check,
            // so the product name may appear in either response.
            Assert.Contains("Reactivo de glucosa 1 L", await _fixture.Page(client, "/BiddingSystem/GridProductsEdit") + await GridText(client, "/BiddingSystem/GetProductsOffered", ("BiddingID", Bidding.ToString())));
            var suppliers = await client.PostAsync("/BiddingSystem/GridSupplier", Form(("Id", Bidding.ToString())));
            Assert.Contains("/BiddingSystem/_ReadBiddingBySupplier", await suppliers.Content.ReadAsStringAsync());
            // The whole response body is the literal false for this user.
            Assert.Equal("false", await (await client.GetAsync("/BiddingSystem/GetCompanyLogisticOperator")).Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task DraftBecomesABiddingWithTheNextCode()
        {
            // Keep covers the tables that CreateBidding writes to, so the new bidding and its
            // links are removed after the test.
            using var keep = Keep(typeof(Bidding<Guid>), typeof(BiddingCategory<Guid>), typeof(BiddingCustomer<Guid>), typeof(BiddingSupplier<Guid>), typeof(BiddingProduct<Guid>));
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Bidding keys taken before creation; Added later returns the ids not in this list.
            var biddings = Keys<Bidding<Guid>>();
            // Opening _GestionBidding starts the draft that the following Save and Add calls fill
            // in.
            var page = await _fixture.Page(client, "/BiddingSystem/_GestionBidding");
            Assert.Contains("Código: se asigna al crear la licitación", page);
            // The two date fields post the picked day as the UTC instant it starts at in es-CO.
            Assert.Contains("name=\"Domain.BiddingStartDate\" type=\"date\" data-utc", page);
            Assert.Contains("name=\"Domain.BiddingEndDate\" type=\"date\" data-utc", page);
            Assert.Contains("new Date(value + \"T00:00\").toISOString()", await _fixture.Page(client, "/js/site.js"));
            // The posted dates are the instants that site.js sends for the picked days 2027-05-01
            // and 2027-05-31.
            await Ok(client, "SaveBiddingInformation", ("Domain.BiddingName", "Reactivos de urgencias"), ("Domain.BiddingStartDate", "2027-05-01T05:00:00.000Z"), ("Domain.BiddingEndDate", "2027-05-31T05:00:00.000Z"),
                ("CurrencyID", "00050009-0000-4000-8000-000000000001"), ("PaymentMethodID", "00060003-0000-4000-8000-000000000001"), ("PurchaseMethodID", "00060006-0000-4000-8000-000000000001"));
            // GetDateBidding returns JSON that includes a fecha_inicio key after the information
            // has been saved.
            Assert.Contains("\"fecha_inicio\"", await (await client.GetAsync("/BiddingSystem/GetDateBidding")).Content.ReadAsStringAsync());
            // Guid.Empty as BiddingID and as the entry's own id sends each link to the user's
            // draft rather than to a stored bidding.
            await Ok(client, "SaveBiddingCategory", ("BiddingID", Guid.Empty.ToString()), ("CategoryID", Category.ToString()), ("Domain.BiddingCategoryID", Guid.Empty.ToString()));
            await Ok(client, "AddCustomerService", ("BiddingID", Guid.Empty.ToString()), ("CustomerID", "00110004-0000-4000-8000-000000000001"), ("Domain.BiddingCustomerID", Guid.Empty.ToString()));
            await Ok(client, "SaveBiddingSupplier", ("BiddingID", Guid.Empty.ToString()), ("SupplierID", Id(4, 2).ToString()), ("Domain.BiddingSupplierID", Guid.Empty.ToString()));
            // The product is chosen by id together with its SKU and name, with quantity 40, and is
            // later checked as the single BiddingProduct of the new bidding.
            await Ok(client, "_InsertBiddingProduct", ("ProductID", Id(2, 3).ToString()), ("ProductSKU", "LAB-003"), ("ProductName", "Guantes de nitrilo talla M"), ("Domain.BiddingProductQuantity", "40"));
            Assert.Contains("LabSur Ltda.", await _fixture.Page(client, "/BiddingSystem/_Negotiation"));
            Assert.Contains("Guantes de nitrilo talla M", await GridText(client, "/BiddingSystem/GetProductsToEvaluation"));
            // CreateBidding takes no fields; it builds the bidding from whatever the draft holds
            // at this point.
            await Ok(client, "CreateBidding");
            // Single() requires that exactly one bidding was added by the whole flow.
            var created = Added<Bidding<Guid>>(biddings).Single();
            Assert.Equal("Reactivos de urgencias", created.BiddingName);
            // The stored dates are the calendar days 2027-05-01 and 2027-05-31, without the 05:00
            // part of the posted instants.
            Assert.Equal((new DateTime(2027, 5, 1), new DateTime(2027, 5, 31)), (created.BiddingStartDate, created.BiddingEndDate));
            Assert.Equal("Borrador", created.BiddingStatus.BiddingStatusName);
            // The code keeps its prefix and takes a number above the seeded LIC-1402. For example,
            // LIC-1403 gives Substring(4) = "1403", which parses to 1403 and passes.
            Assert.True(int.Parse(created.BiddingCode.Substring(4)) > 1402);
            Assert.Equal(Category, _fixture.Store.All<BiddingCategory<Guid>>().Single(c => c.Bidding.BiddingID == created.BiddingID).Category.CategoryID);
            Assert.Equal("LabSur Ltda.", _fixture.Store.All<BiddingSupplier<Guid>>().Single(c => c.Bidding.BiddingID == created.BiddingID).Supplier.SupplierName);
            Assert.Equal(40, _fixture.Store.All<BiddingProduct<Guid>>().Single(c => c.Bidding.BiddingID == created.BiddingID).BiddingProductQuantity);
            Assert.Single(_fixture.Store.All<BiddingCustomer<Guid>>(), c => c.Bidding.BiddingID == created.BiddingID);
            // Creating the bidding removes every draft row of the test user.
            Assert.Empty(Drafts());
        }

        [Theory]
        [InlineData("_Bidding", null, "Debe guardar la información de la licitación")]
        [InlineData("CreateBidding", "", "Debe escribir el nombre de la licitación")]
        public async Task BiddingWithoutDraftOrNameIsRefused(string action, string name, string message)
        {
            // Keep with no tables restores nothing and only deletes drafts on dispose, which is
            // all this test changes.
            using var keep = Keep();
            var client = _fixture.ClientFor("DALTETECAdmin");
            await _fixture.Page(client, "/BiddingSystem/_GestionBidding");
            // A null name skips the save, so _Bidding finds no draft information. An empty name is
            // saved, so CreateBidding gets as far as checking the name.
            if (name != null) await Ok(client, "SaveBiddingInformation", ("Domain.BiddingName", name), ("Domain.BiddingStartDate", "2027-05-01"), ("Domain.BiddingEndDate", "2027-05-31"));
            // AssertFault requires status 505 with the exact refusal text as the body.
            await AssertFault(await Post(client, action), message);
        }

        [Theory]
        [InlineData("Put")]
        [InlineData("UpdateStatus")]
        public async Task BiddingIsFinished(string action)
        {
            using var keep = Keep(typeof(Bidding<Guid>));
            var client = _fixture.ClientFor("DALTETECAdmin");
            var before = _fixture.Store.Get<Bidding<Guid>>(Draft);
            // UpdateStatus posts no fields; this page visit is the only place the test names Draft
            // before the request.
            await _fixture.Page(client, $"/BiddingSystem/Create?Id={Draft}");
            var response = action == "Put"
                ? await client.PutAsync("/BiddingSystem/Put", new StringContent($"{{\"Domain\":{{\"BiddingID\":\"{Draft}\"}}}}", Encoding.UTF8, "application/json"))
                : await Post(client, action);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Either action leaves Draft with a status whose BiddingStatusFinished flag is set.
            Assert.True(_fixture.Store.Get<Bidding<Guid>>(Draft).BiddingStatus.BiddingStatusFinished);
            // After finishing, the Create page shows Draft as locked and marks it finished.
            Assert.Contains("La licitación está bloqueada.", await _fixture.Page(client, $"/BiddingSystem/Create?Id={Draft}"));
            Assert.Contains("<dd id=\"BiddingFinished\">Sí</dd>", await _fixture.Page(client, $"/BiddingSystem/Create?Id={Draft}"));
        }

        [Fact]
        public async Task InvitedSuppliersAreChangedAndRemoved()
        {
            using var keep = Keep(typeof(BiddingSupplier<Guid>));
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The filter is matched against SupplierName without regard to case: 'lab' finds
            // LabSur Ltda.
            var rows = await Grid(client, "/BiddingSystem/_ReadBiddingBySupplier", ("BiddingID", Bidding.ToString()), ("filter", "SupplierName~contains~'lab'"));
            Assert.Equal("LabSur Ltda.", (string)rows.Single()["Supplier"]["SupplierName"]);
            // Changes the supplier of the existing invitation Id(9, 3) in place; the invitation
            // keeps its own id.
            await Ok(client, "UpdateBiddingSupplier", ("BiddingID", Bidding.ToString()), ("SupplierID", "00130003-0000-4000-8000-000000000002"), ("Domain.BiddingSupplierID", Id(9, 3).ToString()));
            Assert.Equal("Farma Express", _fixture.Store.Get<BiddingSupplier<Guid>>(Id(9, 3)).Supplier.SupplierName);
            // NewBiddingSupplier called with an ID deletes that invitation from the Store.
            await Ok(client, "NewBiddingSupplier", ("ID", Id(9, 3).ToString()));
            Assert.Null(_fixture.Store.Get<BiddingSupplier<Guid>>(Id(9, 3)));
        }

        [Fact]
        public async Task DraftSupplierIsInvitedOnceAndOthersAreQueuedForRemoval()
        {
            using var keep = Keep();
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Supplier invitations for a new bidding go to the draft because BiddingID and the
            // entry id are both Guid.Empty.
            await Ok(client, "SaveBiddingSupplier", ("BiddingID", Guid.Empty.ToString()), ("SupplierID", Id(4, 1).ToString()), ("Domain.BiddingSupplierID", Guid.Empty.ToString()));
            await Ok(client, "SaveBiddingSupplier", ("BiddingID", Guid.Empty.ToString()), ("SupplierID", Id(4, 2).ToString()), ("Domain.BiddingSupplierID", Guid.Empty.ToString()));
            // A second draft invitation of the same supplier is refused, so Id(4, 2) stays listed
            // once.
            await AssertFault(await Post(client, "SaveBiddingSupplier", ("BiddingID", Guid.Empty.ToString()), ("SupplierID", Id(4, 2).ToString()), ("Domain.BiddingSupplierID", Guid.Empty.ToString())), "El proveedor ya está agregado");
            // Id(4, 1) is in the draft, so DeleteBidding removes it from the draft list.
            await Ok(client, "DeleteBidding", ("ID", Id(4, 1).ToString()));
            // Id(4, 3) was never drafted; DeleteBidding instead records it in a BiddingDelete
            // draft entry, checked below.
            await Ok(client, "DeleteBidding", ("ID", Id(4, 3).ToString()));
            // _ReadBiddingInvited with IsPrivate lists the drafted invitations, and only LabSur
            // Ltda. remains.
            Assert.Equal(new[] { "LabSur Ltda." }, (await Grid(client, "/BiddingSystem/_ReadBiddingInvited", ("IsPrivate", "true"))).Select(r => (string)r["Supplier"]["SupplierName"]));
            // The BiddingDelete draft value is a JSON list of supplier id strings holding only
            // Id(4, 3).
            Assert.Equal(new[] { Id(4, 3).ToString() }, JsonConvert.DeserializeObject<List<string>>(Drafts().Single(d => d.BiddingWorkDataEntity == "BiddingDelete").BiddingWorkDataValue));
        }

        [Theory]
        [InlineData("SaveBiddingCategory", "CategoryID", "00050001-0000-4000-8000-000000000001", "AddBiddingCategory", "BiddingCategory")]
        [InlineData("AddCustomerService", "CustomerID", "00110004-0000-4000-8000-000000000002", "AddBiddingCustomer", "BiddingCustomer")]
        [InlineData("AddPodiumCriteriaOption", "PodiumCriteriaID", "00060004-0000-4000-8000-000000000003", "AddBiddingPodiumCriteria", "BiddingPodiumCriteria")]
        public async Task DraftEntryIsRemovedByItsCatalogueId(string add, string field, string other, string remove, string entity)
        {
            using var keep = Keep();
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The first entry per entity is a seeded catalogue id; the second, other, comes from
            // the InlineData and is the one removed.
            var first = entity == "BiddingCategory" ? Category.ToString() : entity == "BiddingCustomer" ? "00110004-0000-4000-8000-000000000001" : "00060004-0000-4000-8000-000000000001";
            foreach (var id in new[] { first, other })
                await Ok(client, add, ("BiddingID", Guid.Empty.ToString()), (field, id), ("Domain." + entity + "ID", Guid.Empty.ToString()), ("Domain.BiddingPodiumCriteriaWeight", "50"));
            // The remove action receives the catalogue id, not the draft entry's own id, which is
            // Guid.Empty here.
            await Ok(client, remove, ("ID", other));
            // Single() requires one draft row per entity, which holds both added entries until the
            // remove.
            var left = Drafts().Single(d => d.BiddingWorkDataEntity == entity).BiddingWorkDataValue;
            Assert.Contains(first, left);
            Assert.DoesNotContain(other, left);
        }

        [Fact]
        public async Task PodiumWeightsMustAddUpToAHundred()
        {
            using var keep = Keep();
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The two criteria are drafted with weight 10 each; the configuration upload below
            // replaces those weights.
            foreach (var id in new[] { "00060004-0000-4000-8000-000000000001", "00060004-0000-4000-8000-000000000002" })
                await Ok(client, "AddPodiumCriteriaOption", ("BiddingID", Guid.Empty.ToString()), ("PodiumCriteriaID", id), ("Domain.BiddingPodiumCriteriaWeight", "10"));
            (string, string)[] Weights(string second) => new[] {
                ("ListBiddingPodiumCriteria[0].PodiumCriteria.PodiumCriteriaID", "00060004-0000-4000-8000-000000000001"), ("ListBiddingPodiumCriteria[0].BiddingPodiumCriteriaWeight", "70"),
                ("ListBiddingPodiumCriteria[1].PodiumCriteria.PodiumCriteriaID", "00060004-0000-4000-8000-000000000002"), ("ListBiddingPodiumCriteria[1].BiddingPodiumCriteriaWeight", second) };
            // 70 + 20 = 90 is refused with the sum message.
            await AssertFault(await Post(client, "UploadPodiumCriteriaConfiguration", Weights("20")), "La suma de los pesos del criterio debe ser 100");
            // 70 + 30 = 100 is accepted and saved into the draft.
            await Ok(client, "UploadPodiumCriteriaConfiguration", Weights("30"));
            // The BiddingPodiumCriteria draft value deserializes into criteria holding the
            // uploaded weights in form order.
            var weights = JsonConvert.DeserializeObject<List<BiddingPodiumCriteria<Guid>>>(Drafts().Single(d => d.BiddingWorkDataEntity == "BiddingPodiumCriteria").BiddingWorkDataValue);
            Assert.Equal(new[] { 70m, 30m }, weights.Select(w => w.BiddingPodiumCriteriaWeight));
        }

        [Theory]
        [InlineData("BiddingCategories_ReadByBidding", "BiddingID", "Laboratorio clínico", "DeleteBiddingCategory", 7, "StartModuleBidding")]
        [InlineData("BiddingCustomers_ReadByBidding", "itemId", "Hospital San Rafael", "DeleteBiddingCustomer", 19, "BiddingParticipsBrokersGrid")]
        [InlineData("_ReadBiddingByPodium", "itemId", "Calidad", "DeleteBiddingPodiumCriteria", 18, "TechnicalModuleBidding")]
        public async Task BiddingLinksAreListedAndDeleted(string read, string field, string name, string delete, int table, string tab)
        {
            // Keep covers all three link tables because each theory case deletes from a different
            // one.
            using var keep = Keep(typeof(BiddingCategory<Guid>), typeof(BiddingCustomer<Guid>), typeof(BiddingPodiumCriteria<Guid>));
            var client = _fixture.ClientFor("DALTETECAdmin");
            var html = await _fixture.Page(client, $"/BiddingSystem/{tab}?Id={Bidding}&Visible=true");
            // The tab page wires its grid to the read action and passes the bidding id in the
            // field that action expects.
            Assert.Contains($"data-url=\"/BiddingSystem/{read}\" data-extra=\"{field}={Bidding}\"", html);
            // The doubled brace in the interpolated string is a literal {, so the check matches
            // the start of a row template in the delete url.
            Assert.Contains($"data-delete=\"/BiddingSystem/{delete}?ID={{", html);
            Assert.Contains(name, await GridText(client, "/BiddingSystem/" + read, (field, Bidding.ToString())));
            // The seeded link in each table is row 1, so Id(table, 1) is the link the grid listed.
            await Ok(client, delete, ("ID", Id(table, 1).ToString()));
            // The deleted link's id no longer appears anywhere in the grid text.
            Assert.DoesNotContain(Id(table, 1).ToString(), await GridText(client, "/BiddingSystem/" + read, (field, Bidding.ToString())));
        }

        [Fact]
        public async Task ProductIsDraftedChangedAndRemoved()
        {
            using var keep = Keep();
            var client = _fixture.ClientFor("DALTETECAdmin");
            await _fixture.Page(client, "/BiddingSystem/_GestionBidding");
            // The product picker lists catalogue products that are not yet drafted.
            Assert.Contains("Guantes de nitrilo talla M", await _fixture.Page(client, "/BiddingSystem/ModalBiddingProduct"));
            await Ok(client, "_InsertBiddingProduct", ("ProductID", Id(2, 1).ToString()), ("ProductSKU", "LAB-001"), ("ProductName", "Reactivo de glucosa 1 L"), ("Domain.BiddingProductQuantity", "5"));
            // BiddingProduct_Update finds the drafted product by SKU and sets its quantity from 5
            // to 8.
            await Ok(client, "BiddingProduct_Update", ("Product.ProductSKU", "LAB-001"), ("BiddingProductQuantity", "8"));
            Assert.Contains("\"BiddingProductQuantity\":8", await GridText(client, "/BiddingSystem/GetProductsToEvaluation"));
            // The drafted product is removed by SKU as well.
            await Ok(client, "DeleteBiddingWorkDataIndividualProduct", ("ProductSKU", "LAB-001"));
            Assert.DoesNotContain("LAB-001", await GridText(client, "/BiddingSystem/GetProductsToEvaluation"));
        }

        [Fact]
        public async Task BiddingProductIsSavedQuantityChangedWithAReasonAndDeleted()
        {
            using var keep = Keep(typeof(BiddingProduct<Guid>));
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Product keys taken before the save, so the one added row can be found afterwards.
            var keys = Keys<BiddingProduct<Guid>>();
            // The update modal is addressed through the BiddindID query name as written, and it
            // embeds the bidding product id in a hidden Domain field.
            Assert.Contains("name=\"Domain.BiddingProductID\" value=\"" + Id(8, 3), await _fixture.Page(client, $"/BiddingSystem/ModalBiddingProductUpdate?BiddingProductID={Id(8, 3)}&BiddindID={Bidding}&ProductID={Id(2, 3)}"));
            // Guid.Empty as Domain.BiddingProductID makes this a new row on the stored Draft
            // bidding.
            await Ok(client, "BiddingProduct_Save", ("BiddingID", Draft.ToString()), ("ProductID", Id(2, 2).ToString()), ("Domain.BiddingProductID", Guid.Empty.ToString()), ("Domain.BiddingProductQuantity", "12"));
            var added = Added<BiddingProduct<Guid>>(keys).Single();
            Assert.Equal("LAB-002", added.Product.ProductSKU);
            // Both grids fill the quantity dialog's IDProduct field with the row's
            // BiddingProductID, which AddQuantity below receives.
            Assert.Contains("#details-quantity input[name=IDProduct]').value = '{BiddingProductID}'", await _fixture.Page(client, $"/BiddingSystem/BiddingDetails?Id={Bidding}&Visible=true"));
            Assert.Contains("#edit-quantity input[name=IDProduct]').value = '{BiddingProductID}'", await _fixture.Page(client, "/BiddingSystem/GridProductsEdit"));
            // A quantity change without Justification is refused, and the quantity stays 12.
            await AssertFault(await Post(client, "AddQuantity", ("IDProduct", added.BiddingProductID.ToString()), ("Quantity", "20")), "Debe escribir la justificación del cambio de cantidad");
            await Ok(client, "AddQuantity", ("IDProduct", added.BiddingProductID.ToString()), ("Quantity", "20"), ("Justification", "Mayor demanda"));
            Assert.Equal(20, _fixture.Store.Get<BiddingProduct<Guid>>(added.BiddingProductID).BiddingProductQuantity);
            // DeleteBiddingUsed removes the product by its BiddingProductID, so nothing remains in
            // Added.
            await Ok(client, "DeleteBiddingUsed", ("ID", added.BiddingProductID.ToString()));
            Assert.Empty(Added<BiddingProduct<Guid>>(keys));
            // The seeded bidding's own product list is left unchanged by the delete.
            Assert.Contains("Tubos de ensayo x 100", await GridText(client, "/BiddingSystem/Products_ReadByBidding", ("BiddingID", Bidding.ToString())));
        }

        [Fact]
        public async Task ProductFileGoesToTheDraftAndItsUnknownRowsAreListed()
        {
            using var keep = Keep();
            var client = _fixture.ClientFor("DALTETECAdmin");
            await _fixture.Page(client, "/BiddingSystem/_GestionBidding");
            // Seven columns per row. The second row names an SKU that the catalogue lacks and
            // leaves its other text cells empty.
            var file = Workbook(new[] { "SKU", "NOMBRE", "CANTIDAD", "COMENTARIO", "ENTREGA", "FABRICANTE", "REQUERIDA" },
                new object[] { "LAB-002", "Tubos", 30, "Urgente", "2027-06-01", "MedTec", "SI" }, new object[] { "XX-999", "Desconocido", 1, "", "", "", "" });
            // GetFileProducts only reads the file and returns both rows as JSON; nothing is stored
            // by this call.
            var read = JArray.Parse(await (await Upload(client, "GetFileProducts", "file", file)).Content.ReadAsStringAsync());
            // Both rows come back, including the one with the unknown SKU.
            Assert.Equal(2, read.Count);
            // Each returned row becomes six dataFromFile[i] fields. Two rows give twelve pairs,
            // the first six belonging to index 0.
            var form = read.SelectMany((p, i) => new[] {
                ($"dataFromFile[{i}].BiddingProductID", (string)p["BiddingProductID"]), ($"dataFromFile[{i}].Bidding.BiddingID", (string)p["Bidding"]["BiddingID"]),
                ($"dataFromFile[{i}].Product.ProductSKU", (string)p["Product"]["ProductSKU"]), ($"dataFromFile[{i}].BiddingProductQuantity", (string)p["BiddingProductQuantity"]),
                ($"dataFromFile[{i}].BiddingProductComment", (string)p["BiddingProductComment"]), ($"dataFromFile[{i}].BiddingProductDeliveryDate", (string)p["BiddingProductDeliveryDate"]) }).ToList();
            // Posting both rows returns a Data list with one entry per refused row, whose comment
            // carries the reason.
            var errors = JObject.Parse(await (await Post(client, "ProcessData", form.Append(("IsCreate", "true")).ToArray())).Content.ReadAsStringAsync());
            Assert.Equal("El producto XX-999 no existe", (string)errors["Data"].Single()["BiddingProductComment"]);
            // Take(6) keeps only the LAB-002 row's fields, so this post contains only known
            // products.
            await Ok(client, "ProcessData", form.Take(6).Append(("IsCreate", "true")).ToArray());
            Assert.Contains("\"BiddingProductQuantity\":30", await GridText(client, "/BiddingSystem/GetProductsToEvaluation"));
            // Only LAB-002 reached the draft; the unknown row was not added alongside it.
            Assert.Equal(new[] { "LAB-002" }, (await Grid(client, "/BiddingSystem/GetProductsToEvaluation")).Select(r => (string)r["Product"]["ProductSKU"]));
        }

        [Fact]
        public async Task UploadedProductsAreAddedToTheirBiddingOrRefusedWithTheirRows()
        {
            using var keep = Keep(typeof(BiddingProduct<Guid>));
            var client = _fixture.ClientFor("DALTETECAdmin");
            var keys = Keys<BiddingProduct<Guid>>();
            var header = new[] { "BiddingProductID", "ProductSKU", "BiddingID", "ManufacturerName", "ManufacturerRequired", "BiddingProductQuantity", "BiddingProductComment", "BiddingProductDeliveryDate", "BiddingProductPrice", "SupplierID" };
            // Every row targets Draft with quantity 7; only the SKU varies between rows.
            object[] Row(string sku) => new object[] { "", sku, Draft.ToString(), "MedTec", "true", 7, "Aliado", "2027-07-01", 15.5, Id(4, 1).ToString() };
            // The uploaded workbook's name, archivo.xlsx from Upload's default, appears at the end
            // of the refusal message.
            var refused = JObject.Parse(await (await Upload(client, "UploadAllyProducts", "files", Workbook(header, Row("LAB-001"), Row("XX-1")))).Content.ReadAsStringAsync());
            // Row numbers count the header: the second data row is row 3 of the sheet.
            Assert.Equal("Fila 3: el producto XX-1 no existe archivo.xlsx", (string)refused["Message"]);
            // The refusal stores none of the file's rows, including the valid LAB-001 row.
            Assert.Empty(Added<BiddingProduct<Guid>>(keys));
            var saved = await Upload(client, "UploadAllyProducts", "files", Workbook(header, Row("LAB-001")));
            // A successful upload answers with a JSON Status of true.
            Assert.True((bool)JObject.Parse(await saved.Content.ReadAsStringAsync())["Status"]);
            var added = Added<BiddingProduct<Guid>>(keys).Single();
            Assert.Equal(7, added.BiddingProductQuantity);
            var edit = Row("LAB-001");
            // Column 0 now carries the stored row's id, so UploadEditProducts changes that row
            // instead of adding another.
            edit[0] = added.BiddingProductID.ToString();
            // Column 5 is BiddingProductQuantity in the header; 9 replaces 7.
            edit[5] = 9;
            await Upload(client, "UploadEditProducts", "files", Workbook(header, edit));
            Assert.Equal(9, _fixture.Store.Get<BiddingProduct<Guid>>(added.BiddingProductID).BiddingProductQuantity);
        }

        [Fact]
        public async Task OffersAreAwardedByHandOrAutomaticallyConfirmedAndRehabilitated()
        {
            using var keep = Keep(typeof(BiddinOfferSupplier<Guid>), typeof(Concurrence<Guid>), typeof(ProductSupplierProduct<Guid>));
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Offers of bidding product Id(8, 1) as stored before any change; their ids fill the
            // BOSList fields.
            var offers = _fixture.Store.All<BiddinOfferSupplier<Guid>>().Where(o => o.BiddingProduct?.BiddingProductID == Id(8, 1)).ToList();
            var modal = $"/BiddingSystem/ModalBOS?ProductID={Id(2, 1)}&BiddingID={Bidding}&BiddingProductID={Id(8, 1)}";
            // Opening the offer modal creates a Concurrence lock on the bidding product for the
            // test user.
            var html = await _fixture.Page(client, modal);
            Assert.Contains("LabSur Ltda.", html);
            Assert.Equal(TestAuthHandler.UserId, _fixture.Store.All<Concurrence<Guid>>().Single(c => c.ConcurrenceDocumentID == Id(8, 1)).ConcurrenceUser.ConcurrenceUserID);
            Assert.Contains("fetch('/Concurrence/Unlock'", html);
            // The page embeds that lock's id for the Unlock call.
            Assert.Contains($"JSON.stringify('{_fixture.Store.All<Concurrence<Guid>>().Single(c => c.ConcurrenceDocumentID == Id(8, 1)).ConcurrenceID}')", html);
            var form = offers.Select((o, i) => ($"BOSList[{i}].BiddinOfferSupplierID", o.BiddinOfferSupplierID.ToString())).Concat(new[] {
                ("BiddingID", Bidding.ToString()), ("ProductID", Id(2, 1).ToString()), ("BiddingProductID", Id(8, 1).ToString()),
                ("Domain.ProductSupplierProduct.ProductQuality.ProductQualityID", Guid.Empty.ToString()), ("SupplierIDOption1", Id(9, 3).ToString()), ("SupplierIDOption2", Id(9, 3).ToString()) }).ToArray();
            await AssertFault(await Post(client, "BiddingOfferSupplier_Save", form), "Un proveedor no puede ser dos opciones");
            // The last pair is SupplierIDOption2, so only the second option changes, to Id(9, 1).
            form[form.Length - 1] = ("SupplierIDOption2", Id(9, 1).ToString());
            // Changed=true without a reason is refused; the same form without it is accepted next.
            await AssertFault(await Post(client, "BiddingOfferSupplier_Save", form.Append(("Changed", "true")).ToArray()), "Debe escribir una razón válida para el cambio de adjudicación");
            await Ok(client, "BiddingOfferSupplier_Save", form);
            // Awarded reads positions in order: offer Id(11, 3) is option 1 and Id(11, 1) is
            // option 2.
            Assert.Equal(new[] { (Id(11, 3), 1), (Id(11, 1), 2) }, Awarded());
            // AwardAutomatic reorders all three offers, putting Id(11, 2) first and Id(11, 3)
            // last.
            await Ok(client, "AwardAutomatic", ("BiddingID", Bidding.ToString()), ("BiddingProductID", Id(8, 1).ToString()));
            Assert.Equal(new[] { (Id(11, 2), 1), (Id(11, 1), 2), (Id(11, 3), 3) }, Awarded());
            Assert.Contains("Opción 1", await _fixture.Page(client, modal));
            // Rehabilitating an offer takes a reason id and sets the offer's Rehabilitate flag.
            await Ok(client, "BiddingOfferSupplier_Save_Rehabilitate", ("Domain.BiddinOfferSupplierID", Id(11, 3).ToString()), ("RehabilitateReasonID", "00060013-0000-4000-8000-000000000001"));
            Assert.True(_fixture.Store.Get<BiddinOfferSupplier<Guid>>(Id(11, 3)).Rehabilitate);
            Assert.Contains("Error en la evaluación", await _fixture.Page(client, $"/BiddingSystem/_BiddingJuriesByIdOption?Id={Id(11, 3)}"));
            // ConfirmAwardInSAP takes indexed model rows. This row sets a price of 28 on product
            // supplier product Id(10, 4), which belongs to Id(8, 2).
            await Ok(client, "ConfirmAwardInSAP", ("model[0].BiddingProduct.BiddingProductID", Id(8, 2).ToString()), ("model[0].BiddingProduct.Bidding.BiddingID", Bidding.ToString()),
                ("model[0].ProductSupplierProduct.ProductSupplierProductID", Id(10, 4).ToString()), ("model[0].ProductSupplierProduct.Price", "28"));
            Assert.Equal(28m, _fixture.Store.Get<ProductSupplierProduct<Guid>>(Id(10, 4)).Price);
            // The confirmation also makes offer Id(11, 4) option 1.
            Assert.Equal(1, _fixture.Store.Get<BiddinOfferSupplier<Guid>>(Id(11, 4)).AwardedOption.AwardedOptionPosition);
        }


        [Fact]
        public async Task OfferReaderAndOffersGridShowTheProductsOffers()
        {
            using var keep = Keep(typeof(BiddinOfferSupplier<Guid>), typeof(Concurrence<Guid>));
            var client = _fixture.ClientFor("DALTETECAdmin");
            var keys = Keys<BiddinOfferSupplier<Guid>>();
            // A lock on Id(8, 2) held by a different user id is placed directly in the Store, so
            // the modal opens as read-only.
            _fixture.Store.Add(new Concurrence<Guid> { ConcurrenceID = Guid.NewGuid(), ConcurrenceDocumentID = Id(8, 2), ConcurrenceLock = true, ConcurrenceUser = new ConcurrenceUser<Guid> { ConcurrenceUserID = Guid.Parse("2d8b5c3a-4e6f-4a0b-9c3d-5e7f9a1b3c03") } });
            var modal = await _fixture.Page(client, $"/BiddingSystem/ModalBOS?ProductID={Id(2, 2)}&BiddingID={Bidding}&BiddingProductID={Id(8, 2)}");
            Assert.Contains("En edición por Laura Martínez: solo lectura.", modal);
            // In read-only mode, the modal has no save action.
            Assert.DoesNotContain("BiddingOfferSupplier_Save", modal);
            var header = await _fixture.Page(client, $"/BiddingSystem/GetProductHederReaderBidding?ProductID={Id(2, 2)}&BiddingID={Bidding}&BiddingProductID={Id(8, 2)}");
            Assert.Contains("<dd id=\"ProductCode\">LAB-002</dd>", header);
            Assert.Contains("Laboratorio clínico", header);
            Assert.Contains("/BiddingSystem/BiddingOfferSupplier_ReadByBidding", await _fixture.Page(client, $"/BiddingSystem/Productos?ProductID={Id(2, 2)}&BiddingID={Bidding}&Lock=false&EnableToEditBiddingStatus=true"));
            Assert.Contains("Reactivos del Caribe", await GridText(client, "/BiddingSystem/BiddingOfferSupplier_ReadByBidding", ("BiddingID", Bidding.ToString()), ("ProductID", Id(2, 2).ToString())));
            // Sorting by ProductSKU-asc gives the two offered products in order.
            Assert.Equal(new[] { "LAB-001", "LAB-002" }, (await Grid(client, "/BiddingSystem/GetProductsOffered", ("BiddingID", Bidding.ToString()), ("sort", "ProductSKU-asc"))).Select(r => (string)r["Product"]["ProductSKU"]));
            // The offer grid's row template opens ModalBOS with the row's product and bidding
            // product ids.
            Assert.Contains($"data-partial=\"/BiddingSystem/ModalBOS?ProductID={{Product.ProductID}}&BiddingID={Bidding}&BiddingProductID={{BiddingProductID}}\"", await _fixture.Page(client, $"/BiddingSystem/GridProductsinoferta/{Bidding}/true"));
            // Bidding product Id(8, 3) has no offers, so the modal opens with an empty first offer
            // form for it.
            var first = await _fixture.Page(client, $"/BiddingSystem/ModalBOS?ProductID={Id(2, 3)}&BiddingID={Bidding}&BiddingProductID={Id(8, 3)}");
            Assert.Contains($"name=\"BiddinOfferSuppliers[0].BiddingProduct.BiddingProductID\" value=\"{Id(8, 3)}\"", first);
            Assert.Contains($"<option value=\"{Id(9, 2)}\">LabSur Ltda.</option>", first);
            // Another offer inside an offer's detail picks the supplier among the bidding's invited ones.
            Assert.Contains($"<option value=\"{Id(9, 2)}\">LabSur Ltda.</option>", await _fixture.Page(client, $"/BiddingSystem/_BiddingJuriesByIdOption?Id={Id(11, 4)}"));
            // Adds a new offer with quantity 37 to Id(8, 2). Quantity 37 is what finds the offer
            // again below.
            await Ok(client, "_SaveBiddingJurieSup", ("BiddinOfferSuppliers[0].BiddingProduct.BiddingProductID", Id(8, 2).ToString()), ("BiddinOfferSuppliers[0].BiddingSupplier.BiddingSupplierID", Id(9, 2).ToString()), ("BiddinOfferSuppliers[0].Quantity", "37"), ("BiddinOfferSuppliers[0].ProductSupplierProduct.Price", "12,5"));
            // The form's price goes with the decimal comma that es-CO form fields are read with.
            Assert.Contains("value.replace(\".\", \",\")", await _fixture.Page(client, "/js/site.js"));
            Assert.Equal(12.5m, _fixture.Store.All<BiddinOfferSupplier<Guid>>().Single(o => o.BiddingProduct?.BiddingProductID == Id(8, 2) && o.Quantity == 37).ProductSupplierProduct.Price);
            // The offer just saved is in the current bidding, so it does not count as a last
            // purchase.
            Assert.DoesNotContain("LabSur Ltda.", await GridText(client, "/BiddingSystem/LastPuechases", ("BiddingID", Bidding.ToString()), ("ProductID", Id(2, 2).ToString())));
            // The last purchases of a product are its awarded offers in earlier biddings (MC-001 in LIC-0011).
            var last = await GridText(client, "/BiddingSystem/LastPuechases", ("BiddingID", Bidding.ToString()), ("ProductID", "00110003-0000-4000-8000-000000000001"));
            Assert.Contains("Droguería Andina", last);
            Assert.DoesNotContain("Distribuciones Quirúrgicas", last);
        }

        [Theory]
        [InlineData("ExecuteGenerateAwardMassive", "Calidad_", 7, "Laboratorios Andes")]
        [InlineData("ExecuteGenerateRehabilitateMassive", "Simulacion_", 13, "Laboratorios Andes")]
        [InlineData("ExecuteGenerateExcelAwardMassive", "Adjudicacion_", 6, "OPCION")]
        [InlineData("Export", "BiddingSystem_", 1, "SKU")]
        public async Task ExportFilesCarryTheBiddingsRows(string action, string prefix, int column, string header)
        {
            // Each export writes its workbook to the temp folder under its prefix plus the bidding
            // id.
            var path = Path.Combine(Path.GetTempPath(), prefix + Bidding + ".xlsx");
            // File.Delete does not throw for a missing file; it removes an older export, so the
            // check below reads this run's file.
            File.Delete(path);
            // IsSimulated is posted to every action, including those that may ignore it.
            await Ok(_fixture.ClientFor("DALTETECAdmin"), action, ("Id", Bidding.ToString()), ("IsSimulated", "true"));
            using (var workbook = new XLWorkbook(path))
            {
                var sheet = workbook.Worksheet(1);
                // Row 1 holds headers, and column 9 of row 2 must carry the bidding code in all
                // four layouts.
                Assert.Equal(header, sheet.Cell(1, column).GetString());
                Assert.Equal("LIC-1401", sheet.Cell(2, 9).GetString());
            }
        }


        [Fact]
        public async Task FilesOfAnotherBiddingOrTemplateAreRefusedBeforeAnythingIsProcessed()
        {
            using var keep = Keep(typeof(BiddingProduct<Guid>));
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Fourteen cells, with Draft's id at column 7 and the rest empty; the upload posts
            // Bidding as BiddingID.
            var award = Enumerable.Range(1, 14).Select(c => (object)(c == 7 ? Draft.ToString() : "")).ToArray();
            // Refused because the file's bidding id differs from the posted one.
            await AssertFault(await Upload(client, "UploadAwardMassive", "files", Workbook(Enumerable.Range(1, 14).Select(c => "C" + c).ToArray(), award), Bidding), "El archivo no corresponde con la licitación actual");
            var header = new[] { "SKU", "NOMBRE_PRODUCTO", "SALARIO_EFECTIVO", "A", "B", "C", "LICITACION" };
            // Eight rows of LAB-001 with wages 999. The eighth row's LICITACION cell holds a
            // 73-character run of x instead of the bidding id.
            var rows = Enumerable.Range(0, 8).Select(i => new object[] { "LAB-001", "Reactivo", 999, "", "", "", i == 7 ? new string('x', 73) : Bidding.ToString() }).ToArray();
            // Refused with the non-offering-suppliers template message because of the eighth row.
            await AssertFault(await Upload(client, "UploadRehabilitateProductMassive", "files", Workbook(header, rows), Bidding), "La plantilla corresponde a proveedores que no ofertaron");
            // The refused upload leaves the wages at 0, so no earlier row was applied.
            Assert.Equal(0, _fixture.Store.Get<BiddingProduct<Guid>>(Id(8, 1)).BiddingProductEffectiveWages);
            // Restoring the eighth row's id makes all eight rows match the bidding.
            rows[7][6] = Bidding.ToString();
            Assert.Equal(HttpStatusCode.OK, (await Upload(client, "UploadRehabilitateProductMassive", "files", Workbook(header, rows), Bidding)).StatusCode);
            Assert.Equal(999, _fixture.Store.Get<BiddingProduct<Guid>>(Id(8, 1)).BiddingProductEffectiveWages);
            // An award file of this bidding (its columns named by the bidding product's fields) is loaded.
            var columns = new[] { "ProductSKU", "ManufacturerID", "ManufacturerRequired", "BiddingProductQuantity", "BiddingProductComment", "BiddingProductDeliveryDate", "BiddingID", "BiddingProductAwardedQuantity", "Awarded",
                "BiddingProductSolvedQuantity", "BiddingProductUnsolvedQuantity", "BiddingProductQualityAssurance", "BiddingProductEffectiveWages", "SupplierID", "ManufacturerIDname", "BiddingProductVSPrice", "PriceXml", "BiddingProductDeliveryDateStr" };
            // Its row names LAB-001 of this bidding by SKU: that product takes the row's values and no row is added.
            var awarded = new object[] { "LAB-001", "0005000b-0000-4000-8000-000000000001", 1, 90, "Adjudicado", "2027-04-15", Bidding.ToString(), 90, 1, 0, 0, "Alta", 0, Id(4, 1).ToString(), "Laboratorios Andes", 0, "", "" };
            // Keys taken before the award uploads, to show later that none of them adds a row.
            var keys = Keys<BiddingProduct<Guid>>();
            Assert.Equal(HttpStatusCode.OK, (await Upload(client, "UploadAwardMassive", "files", Workbook(columns, awarded), Bidding)).StatusCode);
            var named = _fixture.Store.Get<BiddingProduct<Guid>>(Id(8, 1));
            Assert.Equal((90, "Adjudicado", new DateTime(2027, 4, 15), "LAB-001"), (named.BiddingProductQuantity, named.BiddingProductComment, named.BiddingProductDeliveryDate, named.Product.ProductSKU));
            // A row naming no product of the catalogue is refused, in the award and the conflict templates alike.
            awarded[0] = "LAB-999";
            await AssertFault(await Upload(client, "UploadAwardMassive", "files", Workbook(columns, awarded), Bidding), "El producto LAB-999 no existe");
            // The same rows sent under the name Conflictos.xlsx give the same refusal.
            await AssertFault(await Upload(client, "UploadAwardMassive", "files", Workbook(columns, awarded), Bidding, "Conflictos.xlsx"), "El producto LAB-999 no existe");
            Assert.Empty(Added<BiddingProduct<Guid>>(keys));
        }

        // These jobs store the file through the file manager stand-in first; without it they have nothing to run.
        private static bool FileManager => typeof(Galsavel.Milefen.Backend.Store).Assembly.GetType("Galsavel.Milefen.Backend.FileManagerFunction") != null;

        [Fact]
        public async Task OfferFilesSetAwardQualityQuantityAndWages()
        {
            using var keep = Keep(typeof(BiddinOfferSupplier<Guid>), typeof(BiddingProduct<Guid>), typeof(ProductSupplierProduct<Guid>));
            // When FileManager is false, the test returns before any request, and disposing keep
            // only deletes drafts.
            if (!FileManager) return;
            var client = _fixture.ClientFor("DALTETECAdmin");
            var products = _fixture.Store.All<BiddingProduct<Guid>>().Where(p => p.Bidding?.BiddingID == Bidding).ToList();
            // The award sheet names the supplier by name and gives option 1 for LAB-001.
            var award = Workbook(new[] { "SKU", "PRODUCTO", "PROVEEDOR", "CANTIDAD", "PRECIO", "OPCION" }, new object[] { "LAB-001", "", "LabSur Ltda.", 100, 11.9, 1 });
            Assert.Equal(HttpStatusCode.OK, (await Upload(client, "UploadFile", "files", award, Bidding)).StatusCode);
            // Offer Id(11, 2) becomes option 1.
            Assert.Equal(1, _fixture.Store.Get<BiddinOfferSupplier<Guid>>(Id(11, 2)).AwardedOption.AwardedOptionPosition);
            var quality = Workbook(new[] { "SKU", "PRODUCTO", "CANTIDAD", "PROVEEDOR", "PRECIO", "CALIDAD" }, new object[] { "LAB-002", "", 50, "Reactivos del Caribe", 30, "Baja" });
            // The quality sheet sets offer Id(11, 4)'s product quality to Baja.
            Assert.Equal(HttpStatusCode.OK, (await Upload(client, "UpdateMassiveProductQuality", "files", quality, Bidding)).StatusCode);
            Assert.Equal("Baja", _fixture.Store.Get<BiddinOfferSupplier<Guid>>(Id(11, 4)).ProductSupplierProduct.ProductQuality.ProductQualityName);
            // Two columns are enough to change LAB-003's quantity to 250.
            Assert.Equal(HttpStatusCode.OK, (await Upload(client, "UpdateMassiveChangeQuantity", "files", Workbook(new[] { "SKU", "CANTIDAD" }, new object[] { "LAB-003", 250 }), Bidding)).StatusCode);
            Assert.Equal(250, _fixture.Store.Get<BiddingProduct<Guid>>(Id(8, 3)).BiddingProductQuantity);
            // The wages sheet sets 77 on LAB-003's bidding product.
            Assert.Equal(HttpStatusCode.OK, (await Upload(client, "RehabilitateMassiveAwardProduct", "files", Workbook(new[] { "SKU", "SALARIO_EFECTIVO" }, new object[] { "LAB-003", 77 }), Bidding)).StatusCode);
            Assert.Equal(77, _fixture.Store.Get<BiddingProduct<Guid>>(Id(8, 3)).BiddingProductEffectiveWages);
        }

        [Fact]
        public async Task ProductFilesCreateAndUpdateTheCatalogueOrNameTheirRowsInError()
        {
            using var keep = Keep(typeof(Product<Guid>));
            if (!FileManager) return;
            var client = _fixture.ClientFor("DALTETECAdmin");
            var keys = Keys<Product<Guid>>();
            // Product loads post to ProductSystem, not BiddingSystem, and send the file as
            // productos.xlsx, so Upload cannot be used here.
            Task<HttpResponseMessage> Load(string action, byte[] file)
            {
                var content = new MultipartFormDataContent { { new ByteArrayContent(file), "files", "productos.xlsx" } };
                return client.PostAsync("/ProductSystem/" + action, content);
            }
            // Thirteen cells per row: the category sits at index 9 and the manufacturer name at
            // index 7, which is checked below.
            object[] Row(string sku, string category) => new object[] { sku, "Pipeta " + sku, "Pipeta", "Insumo", "Caja", "IVA 19%", "Activo", "MedTec", "Activo", category, 10, 5, "LabSur Ltda." };
            var header = Enumerable.Range(1, 13).Select(c => "C" + c).ToArray();
            // The second data row is sheet row 3, and its category is unknown, so the whole file
            // is refused.
            await AssertFault(await Load("LoadProducts", Workbook(header, Row("LAB-950", "Laboratorio clínico"), Row("LAB-951", "Sin categoría"))), "Fila 3: categoría Sin categoría no existe");
            // The valid LAB-950 row was not stored either.
            Assert.Empty(Added<Product<Guid>>(keys));
            Assert.Equal(HttpStatusCode.OK, (await Load("LoadProducts", Workbook(header, Row("LAB-950", "Laboratorio clínico")))).StatusCode);
            Assert.Equal("MedTec", Added<Product<Guid>>(keys).Single().Manufacturer.ManufacturerName);
            // The update sheet has ten columns; column 10 carries the state, and Inactivo turns
            // ProductState off.
            var update = Workbook(Enumerable.Range(1, 10).Select(c => "C" + c).ToArray(), new object[] { "LAB-001", "Reactivo de glucosa 500 ml", "", "", "", "", "", "", "", "Inactivo" });
            Assert.Equal(HttpStatusCode.OK, (await Load("LoadProductsUpdate", update)).StatusCode);
            Assert.False(_fixture.Store.Get<Product<Guid>>(Id(2, 1)).ProductState);
        }

        [Fact]
        public async Task ProductCatalogueListsCreatesAndEditsProducts()
        {
            using var keep = Keep(typeof(Product<Guid>));
            // The analyst role reaches the catalogue.
            var client = _fixture.ClientFor("DALTETECAnalyst");
            var keys = Keys<Product<Guid>>();
            var index = await _fixture.Page(client, "/ProductSystem/Index");
            Assert.Contains("<a href=\"/ProductSystem/Index\">Productos</a>", index);
            Assert.Contains("/ProductSystem/ReadViewProducts", await _fixture.Page(client, "/ProductSystem/ProductGrid"));
            // Names sorted descending: "Tubos de ensayo x 100", "Reactivo de glucosa 1 L", then
            // "Guantes de nitrilo talla M", which gives the SKU order asserted next.
            var rows = await Grid(client, "/ProductSystem/ReadViewProducts", ("filter", "ProductSKU~contains~'LAB-'"), ("sort", "ProductName-desc"));
            Assert.Equal(new[] { "LAB-002", "LAB-001", "LAB-003" }, rows.Select(r => (string)r["ProductSKU"]));
            // Guid.Empty in the route opens the form for a new product.
            Assert.Contains("Nuevo producto", await _fixture.Page(client, $"/ProductSystem/ProductInfo/{Guid.Empty}/true"));
            // Json builds the ProductInfo body with the catalogue ids outside Domain. ProductID
            // Guid.Empty creates a product; an existing id edits it.
            string Json(string sku, Guid id) => $"{{\"Domain\":{{\"ProductID\":\"{id}\",\"ProductSKU\":\"{sku}\",\"ProductName\":\"Pipeta {sku}\",\"ProductState\":true,\"LastPrice\":12.5}},\"ProductTypeID\":\"00060005-0000-4000-8000-000000000003\",\"PackageUnitID\":\"00060001-0000-4000-8000-000000000001\",\"TypeSaleTaxID\":\"00060010-0000-4000-8000-000000000001\",\"ManufacturerID\":\"0005000b-0000-4000-8000-000000000001\",\"CategoryID\":\"{Category}\"}}";
            Assert.Equal(HttpStatusCode.OK, (await client.PostAsync("/ProductSystem/ProductInfo", new StringContent(Json("LAB-900", Guid.Empty), Encoding.UTF8, "application/json"))).StatusCode);
            var added = Added<Product<Guid>>(keys).Single();
            Assert.Equal("Laboratorio clínico", added.Category.CategoryName);
            // Renaming the new product to an SKU that another product holds is refused.
            var duplicate = await client.PostAsync("/ProductSystem/ProductInfo", new StringContent(Json("LAB-001", added.ProductID), Encoding.UTF8, "application/json"));
            await AssertFault(duplicate, "Ya existe un producto con el SKU LAB-001");
            // The same id with a free SKU edits the new product in place.
            Assert.Equal(HttpStatusCode.OK, (await client.PostAsync("/ProductSystem/ProductInfo", new StringContent(Json("LAB-901", added.ProductID), Encoding.UTF8, "application/json"))).StatusCode);
            Assert.Equal("LAB-901", _fixture.Store.Get<Product<Guid>>(added.ProductID).ProductSKU);
            var edit = await _fixture.Page(client, $"/ProductSystem/ProductInfo/{added.ProductID}/true");
            Assert.Contains("value=\"LAB-901\"", edit);
            // The number input gets a value it accepts (not the site culture's "12,5").
            Assert.Contains("name=\"Domain.LastPrice\" type=\"number\" step=\"0.01\" value=\"12.5\"", edit);
            // An id from outside the LAB rows also opens with its SKU in the title.
            Assert.Contains("Producto MED-001", await _fixture.Page(client, "/ProductSystem/ProductInfo/00130005-0000-4000-8000-000000000001/true"));
            // DrawVariables echoes the category id it was given.
            Assert.Contains("<span id=\"CategoryID\">" + Category, await _fixture.Page(client, $"/ProductSystem/DrawVariables?Id={Category}"));
        }


        [Theory]
        [InlineData("/ProductSystem/CreateTemplate", "PlantillaProductos_", "SKU", 13)]
        [InlineData("/ProductSystem/GetProducts", "ActualizarProductos_", "LAB-001", 10)]
        [InlineData("/ProductSystem/Report", "ReporteProductos_", "LAB-001", 13)]
        [InlineData("/BiddingSystem/GenerateFileProducts", "PlantillaProductos_", "SKU", 13)]
        [InlineData("/BiddingSystem/ExecuteGetProducsFile", "ActualizarProductos_", "LAB-001", 10)]
        public async Task ProductFilesAreSentToTheUser(string url, string prefix, string text, int columns)
        {
            // Files are named by prefix plus the test user's name, not by bidding.
            var path = Path.Combine(Path.GetTempPath(), prefix + "tester@milefen.local.xlsx");
            File.Delete(path);
            // Posted with no body; the response only confirms the request, and the file is checked
            // on disk.
            Assert.Equal(HttpStatusCode.OK, (await _fixture.ClientFor("DALTETECAdmin").PostAsync(url, null)).StatusCode);
            using (var workbook = new XLWorkbook(path))
            {
                // LastColumnUsed gives the template width: 13 columns for creation and reports, 10
                // for updates.
                Assert.Equal(columns, workbook.Worksheet(1).LastColumnUsed().ColumnNumber());
                // Templates contain the SKU header; data files contain the LAB-001 row.
                Assert.Contains(workbook.Worksheet(1).CellsUsed(), c => c.GetString() == text);
            }
        }

        /// <summary>
        /// Puts the rows of these tables back as they are now, and clears the test user's drafts.
        /// </summary>
        private IDisposable Keep(params Type[] tables)
        {
            // Store's generic All, Delete and Add are called through reflection, because the
            // tables are known only as Type values at run time.
            object Call(string name, Type table, params object[] args) => typeof(Galsavel.Milefen.Backend.Store).GetMethod(name).MakeGenericMethod(table).Invoke(_fixture.Store, args);
            // Snapshot of each table's rows, taken as a list so later Store changes do not alter
            // it.
            var saved = tables.Select(t => (t, rows: ((System.Collections.IEnumerable)Call("All", t)).Cast<object>().ToList())).ToList();
            return new Undo(() =>
            {
                // Drafts are deleted on every restore, also when no tables were named.
                ClearDrafts();
                foreach (var (table, rows) in saved)
                {
                    // Every current row is deleted by Store.Key, including rows the test added,
                    // before the saved rows are added back.
                    foreach (var row in ((System.Collections.IEnumerable)Call("All", table)).Cast<object>().ToList()) Call("Delete", table, Galsavel.Milefen.Backend.Store.Key(row));
                    rows.ForEach(row => Call("Add", table, row));
                }
            });
        }

        private sealed class Undo : IDisposable
        {
            /// <summary>
            /// Runs once per Dispose call, so a using declaration restores the Store when the test
            /// method exits, even after a failed assert.
            /// </summary>
            private readonly Action _undo;
            public Undo(Action undo) => _undo = undo;
            public void Dispose() => _undo();
        }

        /// <summary>
        /// Offers of Id(8, 1) that have an award, paired with the position read from the
        /// AwardedOption table by id and ordered by that position. This gives the award order as a
        /// list of (offer id, position) pairs.
        /// </summary>
        private List<(Guid, int)> Awarded() => _fixture.Store.All<BiddinOfferSupplier<Guid>>().Where(o => o.BiddingProduct?.BiddingProductID == Id(8, 1) && o.AwardedOption != null)
            .Select(o => (o.BiddinOfferSupplierID, _fixture.Store.Get<AwardedOption<Guid>>(o.AwardedOption.AwardedOptionID).AwardedOptionPosition)).OrderBy(o => o.Item2).ToList();

        /// <summary>
        /// Duplicate keys keep their order, because the pairs are passed through as they stand.
        /// </summary>
        private static FormUrlEncodedContent Form(params (string, string)[] values) => new FormUrlEncodedContent(values.Select(v => new KeyValuePair<string, string>(v.Item1, v.Item2)));

        /// <summary>
        /// Every form action in this helper goes to BiddingSystem.
        /// </summary>
        private static Task<HttpResponseMessage> Post(HttpClient client, string action, params (string, string)[] values) => client.PostAsync("/BiddingSystem/" + action, Form(values));

        /// <summary>
        /// Fails with the action name and the body. A 2xx response whose body holds a
        /// StackTraceString key still fails, as that key marks a serialized exception.
        /// </summary>
        private static async Task Ok(HttpClient client, string action, params (string, string)[] values)
        {
            var response = await Post(client, action, values);
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode && !body.Contains("\"StackTraceString\""), action + ": " + body);
        }

        private static async Task AssertFault(HttpResponseMessage response, string message)
        {
            // Refusals in this app are answered with status 505.
            Assert.Equal(505, (int)response.StatusCode);
            // The body must equal the message exactly, not just contain it.
            Assert.Equal(message, await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Every grid read asks for page 1 with 50 rows, followed by the caller's filter, sort or
        /// id fields.
        /// </summary>
        private static async Task<string> GridText(HttpClient client, string url, params (string, string)[] values) =>
            await (await client.PostAsync(url, Form(new[] { ("page", "1"), ("pageSize", "50") }.Concat(values).ToArray()))).Content.ReadAsStringAsync();

        /// <summary>
        /// Takes the Data array of the grid response; paging and total fields are dropped.
        /// </summary>
        private static async Task<List<JToken>> Grid(HttpClient client, string url, params (string, string)[] values) => JObject.Parse(await GridText(client, url, values))["Data"].ToList();

        /// <summary>
        /// The file goes under the given field name. The name argument becomes the uploaded file
        /// name and shows up in refusal messages such as the one for archivo.xlsx.
        /// </summary>
        private static Task<HttpResponseMessage> Upload(HttpClient client, string action, string field, byte[] file, Guid? bidding = null, string name = "archivo.xlsx")
        {
            var content = new MultipartFormDataContent { { new ByteArrayContent(file), field, name } };
            // BiddingID is added only when a bidding is given, as a separate text part of the same
            // form.
            if (bidding != null) content.Add(new StringContent(bidding.ToString()), "BiddingID");
            return client.PostAsync("/BiddingSystem/" + action, content);
        }

        private static byte[] Workbook(string[] header, params object[][] rows)
        {
            using (var workbook = new XLWorkbook())
            using (var stream = new MemoryStream())
            {
                var sheet = workbook.AddWorksheet("Datos");
                // Headers go in row 1, starting at column 1.
                for (var c = 0; c < header.Length; c++) sheet.Cell(1, c + 1).Value = header[c];
                for (var r = 0; r < rows.Length; r++)
                    for (var c = 0; c < rows[r].Length; c++) sheet.Cell(r + 2, c + 1).Value = XLCellValue.FromObject(rows[r][c]);
                workbook.SaveAs(stream);
                // The bytes are copied before the using blocks dispose the stream and workbook.
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Draft rows belong to a user through BiddingWorkDataUserID; only the test user's rows are
        /// returned.
        /// </summary>
        private List<BiddingWorkData<Guid>> Drafts() => _fixture.Store.All<BiddingWorkData<Guid>>().Where(w => w.BiddingWorkDataUserID == TestAuthHandler.UserId).ToList();

        /// <summary>
        /// Deletes each draft row by its own id; drafts of other users are kept.
        /// </summary>
        private void ClearDrafts() => Drafts().ForEach(w => _fixture.Store.Delete<BiddingWorkData<Guid>>(w.BiddingWorkDataID));

        /// <summary>
        /// Rows whose Store.Key is not in before, so an empty result means nothing was added since
        /// the keys were taken.
        /// </summary>
        private List<T> Added<T>(List<Guid> before) => _fixture.Store.All<T>().Where(r => !before.Contains(Galsavel.Milefen.Backend.Store.Key(r))).ToList();

        /// <summary>
        /// Takes the current keys of a table for a later Added call.
        /// </summary>
        private List<Guid> Keys<T>() => _fixture.Store.All<T>().Select(r => Galsavel.Milefen.Backend.Store.Key(r)).ToList();
    }
}
