/*
 * Drives the BiddingSystem screens and actions end to end through the shared web fixture's HTTP
 * clients, then checks the returned HTML, the response bodies and the rows in the fixture's
 * in-memory store. Form posts go through Post, file loads through Upload with workbooks built by
 * Workbook, and backend faults are checked by AssertFault. A test that changes data first records
 * the row keys or rows it will touch, and a finally block restores or deletes them, because every
 * test in the "web" collection shares one store. Drafts are found per test user and entity name by
 * Draft, and new rows are found by comparing Keys taken before the posts with the store afterwards
 * (Added).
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
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Newtonsoft.Json;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// BiddingSystemController's own files (.cs, .4-.9): the bidding tabs, drafts and links of
    /// categories, customers, podium criteria and suppliers, the massive Excel loads and the
    /// Power BI charge screens.
    /// </summary>
    [Collection("web")]
    public class BiddingSystemTests
    {
        /// <summary>
        /// The bidding most tests act on; Upload also posts it as BiddingID unless another id is
        /// passed.
        /// </summary>
        private static readonly Guid Bidding = Guid.Parse("00000020-0000-4000-8000-000000000001");
        /// <summary>
        /// A status id that the status test gives the bidding; the start tab then has to show it as
        /// locked.
        /// </summary>
        private static readonly Guid Locked = Guid.Parse("00000010-0000-4000-8000-000000000003");
        /// <summary>
        /// Material is the bidding passed to the rehabilitation uploads; Material1 is the product
        /// row whose wages those tests read and restore.
        /// </summary>
        private static readonly Guid Material = Guid.Parse("00110008-0000-4000-8000-000000000001"), Material1 = Guid.Parse("00110009-0000-4000-8000-000000000001");
        /// <summary>
        /// Uses the Catalogue id when the pair is there; otherwise it formats the table as four hex
        /// digits and the row as twelve decimal digits, so Id(3, 2) gives
        /// 00130003-0000-4000-8000-000000000002. Catalogue is read only when Id runs, and by then
        /// every static initializer has run.
        /// </summary>
        private static Guid Id(int table, int row) => Catalogue.TryGetValue((table, row), out var id) ? Guid.Parse(id) : Guid.Parse($"0013{table:x4}-0000-4000-8000-{row:d12}");

        // Categories, customers and podium criteria that the catalogue screens seed under their own ids.
        private static readonly Dictionary<(int, int), string> Catalogue = new Dictionary<(int, int), string>
        {
            { (1, 1), "00050001-0000-4000-8000-000000000001" }, { (1, 2), "00050001-0000-4000-8000-000000000003" },
            { (2, 2), "00110004-0000-4000-8000-000000000002" },
            { (7, 1), "00060004-0000-4000-8000-000000000001" }, { (7, 2), "00060004-0000-4000-8000-000000000003" }, { (7, 3), "00060004-0000-4000-8000-000000000002" }
        };
        /// <summary>
        /// One fixture instance for the whole collection, so its store, clients and settings carry
        /// over between tests.
        /// </summary>
        private readonly WebAppFixture _fixture;

        /// <summary>
        /// xUnit injects the "web" collection's fixture here.
        /// </summary>
        public BiddingSystemTests(WebAppFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Each row gives a tab URL with {0} for the bidding id, a text from the tab's form and a
        /// text from its seeded data. The page must contain all three and the id.
        /// </summary>
        [Theory]
        [InlineData("/BiddingSystem/StartModuleBidding?Id={0}&Visible=true", "Agregar al borrador", "Medicamentos")]
        [InlineData("/BiddingSystem/TechnicalModuleBidding?Id={0}&Visible=true", "Agregar plantilla a la licitación", "Tiempo de entrega")]
        [InlineData("/BiddingSystem/BiddingParticipsBrokersGrid?Id={0}&Visible=true", "Invitar proveedor", "Clínica del Norte")]
        [InlineData("/BiddingSystem/Information/{0}", "Agregar producto sin oferta", "Genéricos Unidos")]
        [InlineData("/BiddingSystem/Quotation/{0}", "Leer archivo", "Cotización")]
        [InlineData("/BiddingSystem/_statusBidding?Id={0}&Visible=true", "Distribuidora Andina", "Gasa estéril")]
        public async Task BiddingTabsShowTheBiddingAndTheirForms(string url, string form, string data)
        {
            // string.Format puts the id either into the query string or into a route segment,
            // depending on the template.
            var html = await _fixture.Page(_fixture.ClientFor("DALTETECAdmin"), string.Format(url, Bidding));

            Assert.Contains(Bidding.ToString(), html);
            Assert.Contains(form, html);
            Assert.Contains(data, html);
        }

        [Fact]
        public async Task StatusPanelShowsTheCompanyAndTheLockedTabsNoForms()
        {
            // With Visible=false the panel is read-only: it shows the seeded code and company but
            // not the quality-load button.
            var status = await _fixture.Page(_fixture.ClientFor("DALTETECAdmin"), $"/BiddingSystem/_statusBidding?Id={Bidding}&Visible=false");
            Assert.Contains("<dd id=\"BiddingCode\">LIC-0001</dd>", status);
            Assert.Contains("<dd id=\"CompanyName\">Galsavel Renne No</dd>", status);
            Assert.DoesNotContain("Cargar calidad", status);

            // The status is changed directly in the store. The finally block puts the old status
            // back so that later tests see an unlocked bidding.
            var bidding = _fixture.Store.Get<Bidding<Guid>>(Bidding);
            var status0 = bidding.BiddingStatus;
            bidding.BiddingStatus = new BiddingStatus<Guid> { BiddingStatusID = Locked };
            _fixture.Store.Update(bidding);
            try
            {
                // On a locked bidding the start tab must show the locked marker and render no form
                // at all.
                var start = await _fixture.Page(_fixture.ClientFor("DALTETECAdmin"), $"/BiddingSystem/StartModuleBidding?Id={Bidding}&Visible=true");
                Assert.Contains("(bloqueada)", start);
                Assert.DoesNotContain("<form", start);
            }
            finally
            {
                bidding.BiddingStatus = status0;
                _fixture.Store.Update(bidding);
            }
        }

        [Fact]
        public async Task PermissionHidesTheDirectCategoryButtonForUsers()
        {
            // The same page is fetched as two users. Only the admin gets the button that saves a
            // category straight to the bidding; the plain user still gets the draft button.
            var url = $"/BiddingSystem/StartModuleBidding?Id={Bidding}&Visible=true";
            Assert.Contains("btnSaveCategory", await _fixture.Page(_fixture.ClientFor("DALTETECAdmin"), url));
            var user = await _fixture.Page(_fixture.ClientFor("DALTETECUser"), url);
            Assert.Contains("Agregar al borrador", user);
            Assert.DoesNotContain("btnSaveCategory", user);
        }

        [Fact]
        public async Task UnknownBiddingIsTheBackendsFault()
        {
            // A fresh random id is not in the store, so the backend's fault has to reach the
            // client as status 505 with its message as the whole body.
            var response = await _fixture.ClientFor("DALTETECAdmin").GetAsync($"/BiddingSystem/TechnicalModuleBidding?Id={Guid.NewGuid()}&Visible=true");
            Assert.Equal(505, (int)response.StatusCode);
            Assert.Equal("La licitación no existe", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task CategoriesGoToTheDraftOnceAndThenToTheBidding()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Keys are taken before any post, so Added and CleanUp can tell this test's rows apart
            // from seeded ones.
            var before = Keys<BiddingCategory<Guid>>();
            // Dotted keys such as Domain.BiddingCategoryID fill nested properties under MVC form
            // binding.
            var category = new Dictionary<string, string> { { "BiddingID", Bidding.ToString() }, { "CategoryID", Id(1, 2).ToString() }, { "Domain.BiddingCategoryID", Guid.Empty.ToString() } };
            try
            {
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "SaveBiddingCategory", category)).StatusCode);
                // From here on Id(1, 1) is the category posted and reposted; the draft already
                // holds Id(1, 2).
                category["CategoryID"] = Id(1, 1).ToString();
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "SaveBiddingCategory", category)).StatusCode);
                // A third post repeats Id(1, 1) on the draft and is refused.
                await AssertFault(await Post(client, "SaveBiddingCategory", category), "La categoría ya está agregada");
                // The draft is a single store row for this user and entity, with a JSON list of
                // links as its value. The list keeps posting order: Id(1, 2), then Id(1, 1).
                var draft = JsonConvert.DeserializeObject<List<BiddingCategory<Guid>>>(Draft("BiddingCategory").BiddingWorkDataValue);
                Assert.Equal(new[] { "Material de curación", "Medicamentos" }, draft.Select(c => c.Category.CategoryName));

                // SaveBiddingCategory2 links to the bidding itself, so exactly one new store row
                // must appear, and the response body carries its id.
                var saved = await Post(client, "SaveBiddingCategory2", category);
                Assert.Equal(HttpStatusCode.OK, saved.StatusCode);
                var link = Added<BiddingCategory<Guid>>(before).Single();
                Assert.Equal("Medicamentos", link.Category.CategoryName);
                Assert.Contains(link.BiddingCategoryID.ToString(), await saved.Content.ReadAsStringAsync());
                await AssertFault(await Post(client, "SaveBiddingCategory2", category), "La categoría ya está agregada");
                category["CategoryID"] = Guid.Empty.ToString();
                // An empty category id is refused before the duplicate check can match anything.
                await AssertFault(await Post(client, "SaveBiddingCategory2", category), "No ha seleccionado ninguna Categoría");
            }
            finally
            {
                // Runs even after a failed assertion, so no draft or link leaks into other tests.
                CleanUp<BiddingCategory<Guid>>(before);
            }
        }

        [Fact]
        public async Task CustomersGoToTheDraftOnceOrStraightToTheBidding()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var before = Keys<BiddingCustomer<Guid>>();
            var customer = new Dictionary<string, string> { { "BiddingID", Bidding.ToString() }, { "CustomerID", Id(2, 1).ToString() }, { "Domain.BiddingCustomerID", Guid.Empty.ToString() } };
            try
            {
                // AddCustomerService writes to the user's draft; the repeat is refused as a
                // duplicate.
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "AddCustomerService", customer)).StatusCode);
                await AssertFault(await Post(client, "AddCustomerService", customer), "El cliente ya está agregado");
                // The models[0] prefix binds the first element of a list; the result must be a
                // draft holding both customers, in posting order.
                var both = new Dictionary<string, string> { { "models[0].BiddingID", Bidding.ToString() }, { "models[0].CustomerID", Id(2, 2).ToString() }, { "models[0].Domain.BiddingCustomerID", Guid.Empty.ToString() } };
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "GetView", both)).StatusCode);
                var draft = JsonConvert.DeserializeObject<List<BiddingCustomer<Guid>>>(Draft("BiddingCustomer").BiddingWorkDataValue);
                Assert.Equal(new[] { "Hospital Central", "Clínica del Norte" }, draft.Select(c => c.Customer.CustomerName));

                // AddCustomer links the customer straight to the bidding, whatever the draft
                // holds, and is refused on a repeat or an empty id.
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "AddCustomer", customer)).StatusCode);
                Assert.Equal(Id(2, 1), Added<BiddingCustomer<Guid>>(before).Single().Customer.CustomerID);
                await AssertFault(await Post(client, "AddCustomer", customer), "El cliente ya está agregado");
                customer["CustomerID"] = Guid.Empty.ToString();
                await AssertFault(await Post(client, "AddCustomer", customer), "No ha seleccionado ningun cliente");
            }
            finally
            {
                CleanUp<BiddingCustomer<Guid>>(before);
            }
        }

        [Fact]
        public async Task PodiumCriteriaKeepTheWeightAndTieBreakRules()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var before = Keys<BiddingPodiumCriteria<Guid>>();
            // Builds the form for criterion Id(7, criteria) with its weight and two tie-break
            // flags. bool.ToString gives "True" or "False", which model binding reads back.
            Dictionary<string, string> Criterion(int criteria, int weight, bool first = false, bool second = false) => new Dictionary<string, string>
            {
                { "BiddingID", Bidding.ToString() }, { "PodiumCriteriaID", Id(7, criteria).ToString() }, { "Domain.BiddingPodiumCriteriaWeight", weight.ToString() },
                { "Domain.BiddingPodiumCriteriaFirstUnequal", first.ToString() }, { "Domain.BiddingPodiumCriteriaSecondUnequal", second.ToString() }
            };
            try
            {
                // The weights of the bidding's criteria may not pass 100. Here 60 + 45 = 105 is
                // refused, and 60 + 40 = 100 is accepted at 554.
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "setPodiumCriteria", Criterion(1, 60))).StatusCode);
                await AssertFault(await Post(client, "setPodiumCriteria", Criterion(2, 45)), "Los pesos superan el 100%, porfavor elimine algunos criterios");
                // Weight 10 keeps the sum at 70, so only the rule that one criterion can't be both
                // first and second tie-break can refuse this.
                await AssertFault(await Post(client, "setPodiumCriteria", Criterion(2, 10, true, true)), "Un criterio no puede ser 1 y 2 opción de desempate");
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "setPodiumCriteria", Criterion(2, 40))).StatusCode);
                // Only the two accepted criteria were added, so their weights must sum to exactly
                // 100.
                Assert.Equal(100m, Added<BiddingPodiumCriteria<Guid>>(before).Sum(c => c.BiddingPodiumCriteriaWeight));

                // On the draft, Id(7, 3) takes the first tie-break place. Id(7, 1) asking for the
                // same place is refused, and so is Id(7, 3) again, even without a flag.
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "AddPodiumCriteriaOption", Criterion(3, 20, true))).StatusCode);
                await AssertFault(await Post(client, "AddPodiumCriteriaOption", Criterion(1, 20, true)), "Ya existe un criterio como 1° Factor de desempate");
                await AssertFault(await Post(client, "AddPodiumCriteriaOption", Criterion(3, 20)), "El criterio ya está agregado");
                // After the two refusals the draft holds only the accepted criterion.
                Assert.Equal("Calidad", JsonConvert.DeserializeObject<List<BiddingPodiumCriteria<Guid>>>(Draft("BiddingPodiumCriteria").BiddingWorkDataValue).Single().PodiumCriteria.PodiumCriteriaName);
            }
            finally
            {
                CleanUp<BiddingPodiumCriteria<Guid>>(before);
            }
        }

        [Fact]
        public async Task TemplateCriteriaAreAddedOnceToTheDraftAndToTheBidding()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var before = Keys<BiddingPodiumCriteria<Guid>>();
            // Id(8, 1) is the podium criteria template the two template actions read.
            var template = new Dictionary<string, string> { { "BiddingID", Bidding.ToString() }, { "PodiumCriteriaTemplateID", Id(8, 1).ToString() }, { "Domain.BiddingPodiumCriteriaID", Guid.Empty.ToString() } };
            // Weight 0 keeps setPodiumCriteria's 100 limit from refusing any of these posts.
            var quality = new Dictionary<string, string> { { "BiddingID", Bidding.ToString() }, { "PodiumCriteriaID", Id(7, 3).ToString() }, { "Domain.BiddingPodiumCriteriaWeight", "0" } };
            try
            {
                // Two criteria already drafted (one of them in the template): the template's other
                // criterion is added once.
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "AddPodiumCriteriaOption", quality)).StatusCode);
                quality["PodiumCriteriaID"] = Id(7, 1).ToString();
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "AddPodiumCriteriaOption", quality)).StatusCode);
                // BiddingListCriteriaCreate adds the template's criteria to the draft and skips
                // those already drafted, so no name appears twice.
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "BiddingListCriteriaCreate", template)).StatusCode);
                var draft = JsonConvert.DeserializeObject<List<BiddingPodiumCriteria<Guid>>>(Draft("BiddingPodiumCriteria").BiddingWorkDataValue);
                Assert.Equal(new[] { "Calidad", "Precio", "Tiempo de entrega" }, draft.Select(c => c.PodiumCriteria.PodiumCriteriaName));

                // The same on the bidding itself: Calidad and Precio are there, Tiempo de entrega
                // comes once from the template.
                quality["PodiumCriteriaID"] = Id(7, 3).ToString();
                // The same setup on the bidding: the two criteria are linked directly with
                // setPodiumCriteria before the template is applied with _Criteria.
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "setPodiumCriteria", quality)).StatusCode);
                quality["PodiumCriteriaID"] = Id(7, 1).ToString();
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "setPodiumCriteria", quality)).StatusCode);
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "_Criteria", template)).StatusCode);
                var criteria = Added<BiddingPodiumCriteria<Guid>>(before).Select(c => c.PodiumCriteria.PodiumCriteriaName);
                // Sorted by name, because the test doesn't rely on store order.
                Assert.Equal(new[] { "Calidad", "Precio", "Tiempo de entrega" }, criteria.OrderBy(n => n));
            }
            finally
            {
                CleanUp<BiddingPodiumCriteria<Guid>>(before);
            }
        }

        [Fact]
        public async Task SupplierIsInvitedOnce()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var supplier = new Dictionary<string, string> { { "BiddingID", Bidding.ToString() }, { "SupplierID", Id(3, 2).ToString() }, { "Domain.BiddingSupplierID", Guid.Empty.ToString() } };
            // The post runs before try, and the link is found by supplier id, so finally can
            // delete it whether or not the assertions hold.
            var added = await Post(client, "_BiddingsuppliersProductBids", supplier);
            var link = _fixture.Store.All<BiddingSupplier<Guid>>().SingleOrDefault(s => s.Supplier.SupplierID == Id(3, 2));
            try
            {
                Assert.Equal(HttpStatusCode.OK, added.StatusCode);
                Assert.Contains(link.BiddingSupplierID.ToString(), await added.Content.ReadAsStringAsync());
                await AssertFault(await Post(client, "_BiddingsuppliersProductBids", supplier), "El proveedor ya está agregado");
                // The read-only status panel then lists the invited supplier.
                Assert.Contains("Farma Express", await _fixture.Page(client, $"/BiddingSystem/_statusBidding?Id={Bidding}&Visible=false"));
            }
            finally
            {
                if (link != null) _fixture.Store.Delete<BiddingSupplier<Guid>>(link.BiddingSupplierID);
            }
        }

        [Fact]
        public async Task ProductQualityFileUpdatesTheBiddingProducts()
        {
            // Two products of a bidding with quantity, comment and delivery date, the second past the file's seventieth row.
            var file = Workbook(new[] { "SKU", "NOMBRE", "B", "C", "D", "E", "CALIDAD" }, Enumerable.Repeat(new object[] { "LAB-001", "Reactivo", "", "", "", "", "Aprobada" }, 70).Append(new object[] { "LAB-003", "Guantes", "", "", "", "", "Aprobada" }).ToArray());
            // Appending 1 or 3 to the fixed prefix gives the ids of the two product rows the file
            // updates. They are read before the upload so finally can write them back.
            var before = new[] { 1, 3 }.Select(r => _fixture.Store.Get<BiddingProduct<Guid>>(Guid.Parse("00140008-0000-4000-8000-00000000000" + r))).ToList();
            try
            {
                // The quality load is posted for a different bidding from Bidding, the one that
                // owns these products.
                var response = await Upload("LoadProductQualityMassive", "files", file, Guid.Parse("00140001-0000-4000-8000-000000000001"));
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                // Quality as filed; quantity, comment and date as they were.
                Assert.Equal(before.Select(p => (p.BiddingProductQuantity, p.BiddingProductComment, p.BiddingProductDeliveryDate, "Aprobada")),
                    before.Select(p => _fixture.Store.Get<BiddingProduct<Guid>>(p.BiddingProductID)).Select(p => (p.BiddingProductQuantity, p.BiddingProductComment, p.BiddingProductDeliveryDate, p.BiddingProductQualityAssurance)));
            }
            finally
            {
                // Writes back the rows read before the upload, undoing the quality change for
                // later tests.
                before.ForEach(row => _fixture.Store.Update(row));
            }
        }

        [Theory]
        [InlineData("LoadRehabilitateMassive", "files", 1200d)]
        [InlineData("LoadRehabilitateMassiveSimulated", "filesNot", 0d)]
        public async Task RehabilitationFileSetsTheWagesUnlessSimulated(string action, string field, double wages)
        {
            // A bidding whose products are catalogue products seeded by another area.
            var file = Workbook(new[] { "NOMBRE_PRODUCTO", "SKU", "SALARIO_EFECTIVO" }, new object[] { "Gasa estéril", "MC-001", 1200 });
            // The product row is kept so finally can undo the wage change.
            var before = _fixture.Store.Get<BiddingProduct<Guid>>(Material1);
            try
            {
                // The real load posts the file as "files" and sets the effective wages from the
                // file; the simulated load posts it as "filesNot" and leaves them at 0.
                Assert.Equal(HttpStatusCode.OK, (await Upload(action, field, file, Material)).StatusCode);
                Assert.Equal(wages, _fixture.Store.Get<BiddingProduct<Guid>>(Material1).BiddingProductEffectiveWages);
            }
            finally
            {
                _fixture.Store.Update(before);
            }
        }

        [Theory]
        [InlineData("/BiddingSystem/ExportProductQualityMassive/{0}", "Calidad_", 7, "Laboratorios Sur")]
        [InlineData("/BiddingSystem/ExportRehabilitateMassive/{0}/true", "Simulacion_", 13, "Genéricos Unidos")]
        public async Task PowerBiChargeScreenShowsTheReportAndTheExportHeader(string url, string prefix, int column, string manufacturer)
        {
            var path = Path.Combine(Path.GetTempPath(), prefix + Bidding + ".xlsx");
            // Thirteen header cells named C1 to C13, except that the cell at the given column
            // holds the manufacturer. For column 7 that gives C1–C6, Laboratorios Sur, C8–C13.
            var header = Enumerable.Range(1, 13).Select(c => c == column ? manufacturer : "C" + c).ToArray();
            // The ninth cell of the data row holds the purchase request code that the screen
            // shows.
            File.WriteAllBytes(path, Workbook(header, new object[] { "", "", "", "", "", "", "", "", "SC-778" }));
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The Power BI settings are shared by the whole process. Authority and API are pointed
            // at the fixture's sign-in server for this test only, and the tuple restore in finally
            // puts them back.
            var settings = PowerBISingleton._powerBIInfraestructure.powerBISettings;
            var (authority, api) = (settings.AuthorityUri, settings.ApiUrl);
            settings.AuthorityUri = _fixture.SignInUrl + "/adfs/common/";
            settings.ApiUrl = _fixture.SignInUrl + "/";
            try
            {
                var html = await _fixture.Page(client, string.Format(url, Bidding));
                Assert.Contains("<dd id=\"SolicitudCompra\">SC-778</dd>", html);
                Assert.Contains($"<dd id=\"ManufacturerName\">{manufacturer}</dd>", html);
                // The embed link must carry the report id that the Power BI listing returns.
                Assert.Contains("reportEmbed?reportId=0013000d-0000-4000-8000-000000000001", html);
            }
            finally
            {
                (settings.AuthorityUri, settings.ApiUrl) = (authority, api);
                File.Delete(path);
            }
        }

        [Fact]
        public async Task ProductWithoutOfferIsAddedAndListedAmongTheNotOffered()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var product = new Dictionary<string, string>
            {
                { "BiddingProductID", Guid.Empty.ToString() }, { "Bidding.BiddingID", Bidding.ToString() }, { "Product.ProductID", Id(5, 3).ToString() },
                { "ManufacturerID", Id(4, 2).ToString() }, { "BiddingProductQuantity", "75" }, { "page", "1" }, { "pageSize", "10" }, { "filter", "ProductSKU~contains~'CUR'" }
            };
            // The grid fields page, pageSize and filter ride along with the product, so the
            // response is already a filtered grid page; the filter uses the
            // member~operator~'value' syntax.
            var response = await Post(client, "UpdateProductNotOffered", product);
            // The new row is found by its quantity of 75, which no seeded product is expected to
            // share.
            var added = _fixture.Store.All<BiddingProduct<Guid>>().SingleOrDefault(p => p.BiddingProductQuantity == 75);
            try
            {
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                var grid = JsonConvert.DeserializeObject<GridResult>(await response.Content.ReadAsStringAsync());
                // Of the bidding's products without an offer, the two of SKU CUR-001: the seeded
                // one and the new row.
                Assert.Equal(new[] { Id(6, 3), added.BiddingProductID }.OrderBy(g => g), grid.Data.Select(p => p.BiddingProductID).OrderBy(g => g));
                // The list of its own, filtered and sorted (largest quantity first) as asked.
                product["BiddingID"] = Bidding.ToString();
                // Sort syntax is member-direction. The expected order below puts the seeded row
                // first, so its quantity is not below 75.
                product["sort"] = "BiddingProductQuantity-desc";
                var listed = JsonConvert.DeserializeObject<GridResult>(await (await Post(client, "GetProductsNotOffered", product)).Content.ReadAsStringAsync());
                Assert.Equal(new[] { Id(6, 3), added.BiddingProductID }, listed.Data.Select(p => p.BiddingProductID));
                // Both grids of the products without an offer carry filter inputs.
                foreach (var screen in new[] { $"/BiddingSystem/GridProductsinoferta/{Bidding}/true", $"/BiddingSystem/BiddingDetails?Id={Bidding}&Visible=true" })
                    Assert.Matches("(?s)GetProductsNotOffered[^<]*>\\s*<thead>\\s*<tr>.*?</tr>\\s*<tr><th><input data-filter=\"ProductSKU\">", await _fixture.Page(client, screen));
            }
            finally
            {
                if (added != null) _fixture.Store.Delete<BiddingProduct<Guid>>(added.BiddingProductID);
            }
        }

        [Fact]
        public async Task ProductIsRemovedFromTheDraft()
        {
            var drafted = Guid.NewGuid();
            // Seeds a draft for the test user holding a random product id and Id(6, 1). Only the
            // random one is removed.
            var row = _fixture.Store.Add(new BiddingWorkData<Guid>
            {
                BiddingWorkDataEntity = "BiddingProductIndividual", BiddingWorkDataUserID = TestAuthHandler.UserId,
                BiddingWorkDataValue = JsonConvert.SerializeObject(new[] { new BiddingProduct<Guid> { BiddingProductID = drafted }, new BiddingProduct<Guid> { BiddingProductID = Id(6, 1) } })
            });
            try
            {
                var client = _fixture.ClientFor("DALTETECAdmin");
                var grid = await _fixture.Page(client, "/BiddingSystem/GridProducts");
                // The grid page must carry the hidden removal form and a per-row link that fills
                // in the row's id and submits it.
                Assert.Contains("<form data-post=\"/BiddingSystem/DeleteBiddingWorkData\" id=\"remove-draft\">", grid);
                Assert.Contains("value = '{BiddingProductID}'; f.requestSubmit(); return false;\">Quitar del borrador</a>", grid);
                var json = JsonConvert.SerializeObject(new { Domain = new { BiddingProductID = drafted } });
                // This action takes a JSON body with the product id under Domain, not a form, and
                // answers 204 on success.
                var response = await client.PostAsync("/BiddingSystem/DeleteBiddingWorkData", new StringContent(json, Encoding.UTF8, "application/json"));
                Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
                var left = JsonConvert.DeserializeObject<List<BiddingProduct<Guid>>>(_fixture.Store.Get<BiddingWorkData<Guid>>(row.BiddingWorkDataID).BiddingWorkDataValue);
                Assert.Equal(Id(6, 1), left.Single().BiddingProductID);

                response = await client.PostAsync("/BiddingSystem/DeleteBiddingWorkData", new StringContent(json, Encoding.UTF8, "application/json"));
                // A second removal finds no such product; this action answers 500 with the message
                // inside the body, not with the 505 of the backend faults.
                Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
                Assert.Contains("El producto no está en los datos de trabajo", await response.Content.ReadAsStringAsync());
            }
            finally
            {
                // The seeded draft row is deleted whatever the outcome.
                _fixture.Store.Delete<BiddingWorkData<Guid>>(row.BiddingWorkDataID);
            }
        }

        [Fact]
        public async Task ProductFileIsReadIntoRows()
        {
            var columns = new[] { "BiddingProductID", "ProductSKU", "BiddingID", "ManufacturerName", "ManufacturerRequired", "BiddingProductQuantity", "BiddingProductComment", "BiddingProductDeliveryDate", "BiddingProductPrice", "SupplierID" };
            // Ten columns per row. The first row has an empty product id (a new product); the
            // second row is blank; the third names an existing product row.
            var file = Workbook(columns,
                new object[] { "", "MED-001", Bidding.ToString(), "Laboratorios Sur", "true", 30, "Urgente", "15/12/2026", 1500, Id(3, 1).ToString() },
                new object[] { "", "", "", "", "", "", "", "", "", "" },
                new object[] { Id(6, 2).ToString(), "MED-002", Bidding.ToString(), "Genéricos Unidos", "false", 12, "", "01/02/2027", 80, Id(3, 1).ToString() });

            // GetDataFromFileBidding only reads the file back as rows, so nothing needs cleaning
            // up.
            var response = await Upload("GetDataFromFileBidding", "file", file);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var rows = JsonConvert.DeserializeObject<List<BiddingProduct<Guid>>>(await response.Content.ReadAsStringAsync());
            // The blank row yields no entry; the two products come back with RowID 2 and 3.
            Assert.Equal(new[] { 2, 3 }, rows.Select(r => r.RowID));
            Assert.Equal(new[] { "MED-001", "MED-002" }, rows.Select(r => r.ProductSKU));
            Assert.Equal(new[] { Guid.Empty, Id(6, 2) }, rows.Select(r => r.BiddingProductID));
            Assert.Equal(30, rows[0].BiddingProductQuantity);
            Assert.True(rows[0].ManufacturerRequired);
            // Price 1500 comes back formatted with a thousands separator and two decimals.
            Assert.Equal("1,500.00", rows[0].PriceXml);
            // The delivery date string is returned exactly as written in the file.
            Assert.Equal("15/12/2026", rows[0].BiddingProductDeliveryDateStr);
        }

        /// <summary>
        /// Holds only the grid response's Data and Total, the parts the tests read from the JSON.
        /// </summary>
        private class GridResult
        {
            public List<BiddingProduct<Guid>> Data { get; set; }
            public int Total { get; set; }
        }

        /// <summary>
        /// Posts the dictionary form-url-encoded to the named BiddingSystem action on the given
        /// client.
        /// </summary>
        private static Task<HttpResponseMessage> Post(HttpClient client, string action, Dictionary<string, string> form)
        {
            return client.PostAsync("/BiddingSystem/" + action, new FormUrlEncodedContent(form));
        }

        /// <summary>
        /// Sends the file under the given field name as archivo.xlsx, plus BiddingID (Bidding
        /// unless overridden), always as the admin client.
        /// </summary>
        private Task<HttpResponseMessage> Upload(string action, string field, byte[] file, Guid? bidding = null)
        {
            var content = new MultipartFormDataContent();
            content.Add(new ByteArrayContent(file), field, "archivo.xlsx");
            content.Add(new StringContent((bidding ?? Bidding).ToString()), "BiddingID");
            return _fixture.ClientFor("DALTETECAdmin").PostAsync("/BiddingSystem/" + action, content);
        }

        /// <summary>
        /// A backend fault has to arrive as status 505 whose body is exactly the message, with
        /// nothing around it.
        /// </summary>
        private static async Task AssertFault(HttpResponseMessage response, string message)
        {
            Assert.Equal(505, (int)response.StatusCode);
            Assert.Equal(message, await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Writes the header into row 1 and each data row from row 2 of one sheet, so rows[0][0]
        /// lands in A2. XLCellValue.FromObject keeps numbers numeric and strings as text. The
        /// result is the saved workbook's bytes.
        /// </summary>
        private static byte[] Workbook(string[] header, params object[][] rows)
        {
            using (var workbook = new XLWorkbook())
            using (var stream = new MemoryStream())
            {
                var sheet = workbook.AddWorksheet("Datos");
                for (var c = 0; c < header.Length; c++) sheet.Cell(1, c + 1).Value = header[c];
                for (var r = 0; r < rows.Length; r++)
                    for (var c = 0; c < rows[r].Length; c++)
                        sheet.Cell(r + 2, c + 1).Value = XLCellValue.FromObject(rows[r][c]);
                workbook.SaveAs(stream);
                return stream.ToArray();
            }
        }

        private BiddingWorkData<Guid> Draft(string entity)
        {
            // Single throws if the user has no draft for the entity, or more than one.
            return _fixture.Store.All<BiddingWorkData<Guid>>().Single(w => w.BiddingWorkDataUserID == TestAuthHandler.UserId && w.BiddingWorkDataEntity == entity);
        }

        private List<T> Added<T>(List<Guid> before)
        {
            // Store.Key gives each row's id; any row whose id wasn't present before counts as
            // added by the test.
            return _fixture.Store.All<T>().Where(r => !before.Contains(Galsavel.Milefen.Backend.Store.Key(r))).ToList();
        }

        private List<Guid> Keys<T>()
        {
            // Snapshot of the ids of every row of type T currently in the store.
            return _fixture.Store.All<T>().Select(r => Galsavel.Milefen.Backend.Store.Key(r)).ToList();
        }

        /// <summary>
        /// Removes the test user's drafts and the rows of this type the test added.
        /// </summary>
        private void CleanUp<T>(List<Guid> before)
        {
            // Deletes every draft of the test user, whatever its entity, not only drafts of type
            // T.
            foreach (var row in _fixture.Store.All<BiddingWorkData<Guid>>().Where(w => w.BiddingWorkDataUserID == TestAuthHandler.UserId))
                _fixture.Store.Delete<BiddingWorkData<Guid>>(row.BiddingWorkDataID);
            foreach (var row in Added<T>(before))
                _fixture.Store.Delete<T>(Galsavel.Milefen.Backend.Store.Key(row));
        }
    }
}
