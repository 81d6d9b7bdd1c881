/*
 * These tests drive the purchase-planning screens through an HTTP client taken from the shared
 * fixture. They check each result both in the response and directly in the fixture's store.
 * Helpers build JSON bodies, grid paging forms and in-memory Excel uploads. The tests cover plan
 * creation and deletion, refusal of invalid plans, paging and filtering of plan lines, consumption
 * charts and averages, historical consumption listing and template download, and workbook upload
 * followed by its save step. Tests that add records to the shared store remove them in a finally
 * block, so later tests in the same collection see the seeded data unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.PurchasePlanning;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// Belonging to the "web" collection keeps xUnit from running these tests in parallel with
    /// other classes in that collection, which matters because they all read and change the same
    /// store.
    /// </summary>
    [Collection("web")]
    public class PurchasePlanningTests
    {
        /// <summary>
        /// Id of a seeded plan that the paging test expects to hold exactly two product lines.
        /// </summary>
        private static readonly Guid Plan = Guid.Parse("00100005-0000-4000-8000-000000000001");
        /// <summary>
        /// Product id paired with SKU MED-0010-03 wherever a test adds a product line.
        /// </summary>
        private static readonly Guid Serum = Guid.Parse("00100001-0000-4000-8000-000000000003");
        private readonly WebAppFixture _fixture;

        public PurchasePlanningTests(WebAppFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Serializes an anonymous object through JObject into a UTF-8 JSON request body.
        /// </summary>
        private static StringContent Json(object body) => new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8, "application/json");

        /// <summary>
        /// Pairs alternate key then value, so an odd count throws at pairs[i + 1]; a repeated key
        /// keeps its last value.
        /// </summary>
        private static FormUrlEncodedContent Form(params string[] pairs)
        {
            var values = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2) values[pairs[i]] = pairs[i + 1];
            return new FormUrlEncodedContent(values);
        }

        /// <summary>
        /// Builds the paging form the list endpoints read: page, page size, an empty sort and a
        /// filter written as Field~operator~'value', with clauses joined by ~and~. It defaults to
        /// page 1 of 10.
        /// </summary>
        private static FormUrlEncodedContent Grid(string filter, int page = 1, int pageSize = 10) => Form("page", page.ToString(), "pageSize", pageSize.ToString(), "sort", "", "filter", filter);

        /// <summary>
        /// Body for PurchasePlanningPost. The plan id is empty so the server assigns one, and the
        /// single product is given only by SKU with an empty ProductID, so the server must resolve
        /// the SKU itself. The unknown-SKU refusal case depends on this.
        /// </summary>
        private static object NewPlan(string code, string sku) => new
        {
            Domain = new
            {
                PurchasePlanningID = Guid.Empty, PurchasePlanningCode = code, PurchasePlanningDescription = "Plan de prueba",
                PurchasePlanningInitDate = "2026-02-01", PurchasePlanningEndDate = "2026-07-31", PlanningTime = 3, AlertType = 1, AverageType = 1
            },
            ListPurchasePlanningProduct = new[] { new { PurchasePlanningProductID = Guid.Empty, Product = new { ProductID = Guid.Empty, ProductSKU = sku } } }
        };

        /// <summary>
        /// Asserts 200 before parsing, so a failing call reports its status code instead of a JSON
        /// parse error.
        /// </summary>
        private static async Task<JToken> Read(HttpResponseMessage response)
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JToken.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// A workbook of that many columns (at most 21): a header row, then one row per SKU,
        /// quantity and entity, in the upload's column order.
        /// </summary>
        private static ByteArrayContent Workbook(int columns, params (string Sku, string Quantity, string Entity)[] rows)
        {
            using (var package = new ExcelPackage())
            {
                var sheet = package.Workbook.Worksheets.Add("Consumos");
                // The header row only has to fill the right number of columns; its labels are
                // Columna1 through ColumnaN.
                for (int c = 1; c <= columns; c++) sheet.Cells[1, c].Value = "Columna" + c;
                for (int r = 0; r < rows.Length; r++)
                {
                    // The 21 values follow the upload's column order: entity code in column 7,
                    // day, month and year in columns 10 to 12, SKU in column 15 and quantity in
                    // column 21. The day/month/year values 15, 3, 2018 are what the upload test
                    // later sees as entry date 2018-03-15.
                    var values = new[] { "1", "1", "1980", "F", "Lima", "Lima", rows[r].Entity, "Hospital " + rows[r].Entity, "1", "15", "3", "2018", "R50", "Fiebre", rows[r].Sku, "Suero", "", "U1", "Urgencias", "Unidad", rows[r].Quantity };
                    // Math.Min cuts each row to the requested width. With 4 columns only the first
                    // four values are written, so SKU and quantity are absent and the column check
                    // fails.
                    for (int c = 0; c < Math.Min(columns, values.Length); c++) sheet.Cells[r + 2, c + 1].Value = values[c];
                }
                // The bytes are taken before the using block disposes the package.
                var content = new ByteArrayContent(package.GetAsByteArray());
                content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                return content;
            }
        }

        /// <summary>
        /// The file travels under the multipart field name "files" with the given file name, whose
        /// extension the upload checks.
        /// </summary>
        private static MultipartFormDataContent Upload(HttpContent file, string name) => new MultipartFormDataContent { { file, "files", name } };

        [Fact]
        public async Task PlansAreListedCreatedWithTheirProductsOpenedAndDeleted()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The index page must point its grid at the list endpoint queried next.
            Assert.Contains("data-url=\"/PurchasePlanning/ListPurchasePlanning\"", await _fixture.Page(client, "/PurchasePlanning/Index"));
            var list = await Read(await client.PostAsync("/PurchasePlanning/ListPurchasePlanning", Grid("")));
            // PP-2026-01 is a seeded plan and must appear in the first page of an unfiltered list.
            Assert.Contains(list["Data"], p => (string)p["PurchasePlanningCode"] == "PP-2026-01");

            Assert.Contains("Nuevo planeamiento", await _fixture.Page(client, "/PurchasePlanning/PurchasePlanningGet"));
            Assert.Contains("/ProductSystem/ReadViewProducts", await _fixture.Page(client, $"/PurchasePlanning/AddProducts?Id={Guid.Empty}"));
            var product = new { Domain = new { PurchasePlanningProductID = Guid.Empty, Product = new { ProductID = Serum, ProductSKU = "MED-0010-03" } } };
            await Read(await client.PostAsync("/PurchasePlanning/AddProductIndv", Json(product)));
            // Adding the same product a second time is refused with status 505 and a plain-text
            // message.
            var twice = await client.PostAsync("/PurchasePlanning/AddProductIndv", Json(product));
            Assert.Equal(505, (int)twice.StatusCode);
            Assert.Equal("El producto ya ha sido agregado", await twice.Content.ReadAsStringAsync());

            // The new plan's id comes back inside the Domain object of the JSON response.
            var id = (Guid)(await Read(await client.PostAsync("/PurchasePlanning/PurchasePlanningPost", Json(NewPlan("PP-PRUEBA", "MED-0010-03")))))["Domain"]["PurchasePlanningID"];
            try
            {
                // Reading the store directly proves the plan was saved with the product resolved
                // from its SKU.
                var stored = _fixture.Store.Get<PurchasePlanning<Guid>>(id);
                Assert.Equal("PP-PRUEBA", stored.PurchasePlanningCode);
                Assert.Equal(Serum, stored.ListPurchasePlanningProduct.Single().Product.ProductID);
                var page = await _fixture.Page(client, $"/PurchasePlanning/PurchasePlanningGet?id={id}");
                Assert.Contains("value=\"PP-PRUEBA\"", page);
                // The edit page filters its product grid by this plan's id.
                Assert.Contains($"data-filter=\"PurchasePlanningID\" value=\"{id}\"", page);

                // Delete answers a JSON string, hence the quotes around Ok.
                Assert.Equal("\"Ok\"", await (await client.PostAsync($"/PurchasePlanning/Delete?Id={id}", null)).Content.ReadAsStringAsync());
                Assert.Null(_fixture.Store.Get<PurchasePlanning<Guid>>(id));
            }
            finally
            {
                // Cleanup runs only when the delete inside the try did not happen, for example
                // when an earlier assertion failed.
                if (_fixture.Store.Get<PurchasePlanning<Guid>>(id) != null) _fixture.Store.Delete<PurchasePlanning<Guid>>(id);
            }
        }

        /// <summary>
        /// The first case omits the code; the second names an unknown SKU, which the message
        /// repeats.
        /// </summary>
        [Theory]
        [InlineData("", "MED-0010-03", "El código y la descripción del planeamiento son obligatorios")]
        [InlineData("PP-MALO", "NO-EXISTE", "El producto NO-EXISTE no existe")]
        public async Task AnInvalidPlanIsRefusedAndNotSaved(string code, string sku, string message)
        {
            // Comparing the plan count before and after proves that a refused post saves nothing.
            var before = _fixture.Store.All<PurchasePlanning<Guid>>().Count;
            var response = await _fixture.ClientFor("DALTETECAdmin").PostAsync("/PurchasePlanning/PurchasePlanningPost", Json(NewPlan(code, sku)));

            Assert.Equal(505, (int)response.StatusCode);
            Assert.Equal(message, await response.Content.ReadAsStringAsync());
            Assert.Equal(before, _fixture.Store.All<PurchasePlanning<Guid>>().Count);
        }

        [Fact]
        public async Task APlansProductsAreFilteredPagedAndDeleted()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Page 2 with a page size of 1 returns only the second line, MED-0010-02, while Total
            // still counts both matching lines.
            var page = await Read(await client.PostAsync("/PurchasePlanning/ListPurchasePlanningProducts", Grid($"PurchasePlanningID~contains~'{Plan}'", 2, 1)));
            Assert.Equal(2, (int)page["Total"]);
            Assert.Equal("MED-0010-02", (string)page["Data"].Single()["Product"]["ProductSKU"]);
            // The lowercase 'paracetamol' still matches the seeded product, so this filter ignores
            // case. With ~and~ the result narrows to one line.
            var filtered = await Read(await client.PostAsync("/PurchasePlanning/ListPurchasePlanningProducts", Grid($"PurchasePlanningID~contains~'{Plan}'~and~ProductName~contains~'paracetamol'")));
            Assert.Equal("MED-0010-01", (string)filtered["Data"].Single()["Product"]["ProductSKU"]);

            // Store.Add returns the entity with its id filled in. The line id is set here so that
            // DeleteProduct can address it.
            var temporary = _fixture.Store.Add(new PurchasePlanning<Guid>
            {
                PurchasePlanningCode = "PP-TEMP", PurchasePlanningDescription = "Temporal",
                ListPurchasePlanningProduct = new List<PurchasePlanningProduct<Guid>> { new PurchasePlanningProduct<Guid> { PurchasePlanningProductID = Guid.NewGuid(), Product = new Product<Guid> { ProductID = Serum } } }
            });
            try
            {
                var line = temporary.ListPurchasePlanningProduct.Single().PurchasePlanningProductID;
                Assert.Equal("\"Ok\"", await (await client.PostAsync($"/PurchasePlanning/DeleteProduct?Id={line}", null)).Content.ReadAsStringAsync());
                // Deleting by line id empties the parent plan's product list, and the plan itself
                // stays in the store.
                Assert.Empty(_fixture.Store.Get<PurchasePlanning<Guid>>(temporary.PurchasePlanningID).ListPurchasePlanningProduct);
            }
            finally
            {
                // The temporary plan is removed whether or not the line deletion succeeded.
                _fixture.Store.Delete<PurchasePlanning<Guid>>(temporary.PurchasePlanningID);
            }
        }

        [Fact]
        public async Task AProductsConsumptionChartShowsItsHistoryAveragesAndProjection()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var chart = await client.PostAsync("/PurchasePlanning/ShowChart", Form("productSKU", "MED-0010-01", "productName", "Paracetamol"));
            // Decoding HTML entities lets accented option text such as Clínica match literally.
            var html = WebUtility.HtmlDecode(await chart.Content.ReadAsStringAsync());
            Assert.Contains("Consumo de Paracetamol (MED-0010-01)", html);
            Assert.Contains("<option value=\"E02\">Clínica Norte</option>", html);
            Assert.Contains("<option value=\"J06\">Infección respiratoria</option>", html);

            // For entity E02 with average 3 and period 0, the first array's first point has
            // Average 4800. The second array has one point per year: 2016 at 2580 and 2017 at
            // 2820.
            var data = await Read(await client.PostAsync("/PurchasePlanning/jsonDataChart", Form("product", "MED-0010-01", "average", "3", "period", "0", "entities", "E02", "diagnosis", "")));
            Assert.Equal(4800m, (decimal)data[0][0]["Average"]);
            Assert.Equal(new[] { "2016:2580", "2017:2820" }, data[1].Select(p => $"{p["XAxis"]}:{(decimal)p["Average"]}"));

            // With average 1 and period 3, the first series holds the three months 2017-10 to
            // 2017-12. The second holds all twelve months of 2018.
            var projected = await Read(await client.PostAsync("/PurchasePlanning/jsonDataChartProyectado", Form("product", "MED-0010-01", "average", "1", "period", "3", "entities", "", "diagnosis", "")));
            Assert.Equal(new[] { "2017-10", "2017-11", "2017-12" }, projected[0].Select(p => (string)p["XAxis"]));
            Assert.Equal(Enumerable.Range(1, 12).Select(m => $"2018-{m:00}"), projected[1].Select(p => (string)p["XAxis"]));

            // Two SKUs are sent comma-separated. Only MED-0010-03 gets a point in the first array,
            // and the other two arrays hold one SKU each.
            var averages = await Read(await client.PostAsync("/PurchasePlanning/getAverageInfo", Form("product", "MED-0010-01,MED-0010-03", "period", "0", "average", "3")));
            Assert.Equal("MED-0010-03", (string)averages[0].Single()["XAxis"]);
            Assert.Equal(new[] { "MED-0010-01" }, averages[1].Select(s => (string)s));
            Assert.Equal(new[] { "MED-0010-03" }, averages[2].Select(s => (string)s));

            // The POST and GET endpoints both return six entries for MED-0010-02.
            Assert.Equal(6, (await Read(await client.PostAsync("/PurchasePlanning/getHistoricalConsumption", Form("product", "MED-0010-02")))).Count());
            Assert.Equal(6, (await Read(await client.GetAsync("/PurchasePlanning/GetInfoChart?product=MED-0010-02"))).Count());
            Assert.Contains("data-url=\"/PurchasePlanning/ListPurchasePlanningProducts\"", await _fixture.Page(client, "/PurchasePlanning/ViewPurchasePlanning"));
        }

        [Fact]
        public async Task HistoricalConsumptionIsListedSearchedAndItsTemplateDownloaded()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            Assert.Contains("/PurchasePlanning/ListHistoricalConsumptionsAux", await _fixture.Page(client, "/PurchasePlanning/HistoricalConsumption"));
            // Page 2 at the default size returns a full 10 rows while Total equals the store's row
            // count, so the seed must hold at least 20 rows.
            var all = await Read(await client.PostAsync("/PurchasePlanning/ListHistoricalConsumptionsAux", Grid("", 2)));
            Assert.Equal(_fixture.Store.All<HistoricalConsumption<Guid>>().Count, (int)all["Total"]);
            Assert.Equal(10, all["Data"].Count());

            // Six rows match '0010-02', and a page size of 4 returns only the first four of them.
            var found = await Read(await client.PostAsync("/PurchasePlanning/ListHistoricalConsumptions", Grid("ProductSKU~contains~'0010-02'", 1, 4)));
            Assert.Equal(6, (int)found["Total"]);
            Assert.Equal(4, found["Data"].Count());
            // For the two-letter value 'Ho' the endpoint answers 200 with an empty body instead of
            // JSON, so Read cannot be used here.
            var tooShort = await client.PostAsync("/PurchasePlanning/ListHistoricalConsumptions", Grid("EntityName~contains~'Ho'"));
            Assert.Equal(HttpStatusCode.OK, tooShort.StatusCode);
            Assert.Equal("", await tooShort.Content.ReadAsStringAsync());

            var file = await client.GetAsync("/PurchasePlanning/GetHCFileToLoad");
            // The template is served as application/excel and opened straight from its bytes.
            Assert.Equal("application/excel", file.Content.Headers.ContentType.MediaType);
            using (var package = new ExcelPackage(new MemoryStream(await file.Content.ReadAsByteArrayAsync())))
            {
                var instructions = package.Workbook.Worksheets["Instrucciones"];
                // A seeded product name must appear somewhere in column A, rows 2 to 11, of the
                // instructions sheet.
                Assert.Contains("Paracetamol 500 mg tabletas", Enumerable.Range(2, 10).Select(r => instructions.Cells[r, 1].Text));
                Assert.Equal("SKU", package.Workbook.Worksheets["Productos Actuales"].Cells[1, 1].Text);
            }
        }

        [Fact]
        public async Task AnUploadedWorkbookIsCheckedThenSavedWithItsFirstRow()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Both rows use the same SKU with different entities and quantities, in a full
            // 21-column .xlsx workbook.
            var response = await client.PostAsync("/PurchasePlanning/LoadData", Upload(Workbook(21, ("MED-0010-03", "12", "E90"), ("MED-0010-03", "8", "E91")), "consumos.xlsx"));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            try
            {
                // SaveMassive answers "2", the number of uploaded rows. Afterwards the store holds
                // both rows for the SKU.
                Assert.Equal("2", await client.GetStringAsync("/PurchasePlanning/SaveMassive/1"));
                var saved = _fixture.Store.All<HistoricalConsumption<Guid>>().Where(h => h.ProductSKU == "MED-0010-03").OrderBy(h => h.EntityCode).ToList();
                // The 0.## format drops trailing zeros, so a quantity of 12 prints as 12. Both
                // rows carry the date built from the day, month and year columns.
                Assert.Equal(new[] { "E90:12:2018-03-15", "E91:8:2018-03-15" }, saved.Select(h => $"{h.EntityCode}:{h.Quantity:0.##}:{h.EntryDate}"));
            }
            finally
            {
                // Deletes every stored row for MED-0010-03. The assertion above expects exactly
                // two, so the seed has none for this SKU.
                foreach (var row in _fixture.Store.All<HistoricalConsumption<Guid>>().Where(h => h.ProductSKU == "MED-0010-03")) _fixture.Store.Delete<HistoricalConsumption<Guid>>(row.HistoricalConsumptionID);
            }
        }

        /// <summary>
        /// Three refusals: four columns trip the column check; an unknown SKU is reported as row 1,
        /// the first row after the header; and a .csv name trips the format check even though the
        /// bytes are a valid workbook.
        /// </summary>
        [Theory]
        [InlineData(4, "MED-0010-03", "consumos.xlsx", "El archivo no contiene las columnas adecuadas")]
        [InlineData(21, "NO-EXISTE", "consumos.xlsx", "Fila 1: el producto 'NO-EXISTE' no existe")]
        [InlineData(21, "MED-0010-03", "consumos.csv", "El archivo no contiene un formato correcto")]
        public async Task AWrongWorkbookIsRefusedWithItsMessage(int columns, string sku, string name, string message)
        {
            var before = _fixture.Store.All<HistoricalConsumption<Guid>>().Count;
            var response = await _fixture.ClientFor("DALTETECAdmin").PostAsync("/PurchasePlanning/LoadData", Upload(Workbook(columns, (sku, "5", "E01")), name));

            Assert.Equal(505, (int)response.StatusCode);
            Assert.Equal(message, await response.Content.ReadAsStringAsync());
            // The unchanged count proves that a refused upload stores nothing.
            Assert.Equal(before, _fixture.Store.All<HistoricalConsumption<Guid>>().Count);
        }

        [Theory]
        [InlineData("/PurchasePlanning/Details/1", "Detalle de planeamiento")]
        [InlineData("/PurchasePlanning/Create", "Crear planeamiento")]
        [InlineData("/PurchasePlanning/Edit/1", "Editar planeamiento")]
        public async Task TheRemainingActionsShowTheirPagesAndReturnToTheList(string url, string title)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var page = await _fixture.Page(client, url);
            Assert.Contains($"<h1>{title}</h1>", page);
            // The details page has no form to post back, so the test ends here.
            if (url.Contains("/Details/")) return;

            // The antiforgery token is scraped from the page's hidden input and sent back, since
            // ASP.NET Core rejects a validated post without it.
            var token = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            var posted = await client.PostAsync(url, Form("__RequestVerificationToken", token));
            Assert.Equal(HttpStatusCode.Redirect, posted.StatusCode);
            // Both Create and Edit posts redirect to the plan list.
            Assert.Equal("/PurchasePlanning", posted.Headers.Location.OriginalString);
        }
    }
}
