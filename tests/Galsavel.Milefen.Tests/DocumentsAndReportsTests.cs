/*
 * Drives the document, file manager, dashboard, printable report, report layout and Power BI
 * screens through an admin HTTP client. Results are checked in three places: the fixture's store,
 * the local Azure development storage, and the rendered HTML. Template files and report layouts go
 * to blob containers, so the tests that use them first await FileManagerFunction.Provisioned.
 * Static shared settings (the Power BI settings object and MyBlobStorage.IsAzureDeploy) are
 * changed only inside try blocks and put back in finally. Created documents, categories, links and
 * blobs are removed the same way. The private helpers post JSON or grid forms as admin and return
 * the parsed reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.ServiceModel;
using System.Text;
using System.Threading.Tasks;
using DevExpress.XtraReports.UI;
using Galsavel.Milefen.Backend;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Blob;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// Document templates, folder files, dashboard charts, printable reports, report layouts and
    /// the Power BI report.
    /// </summary>
    [Collection("web")]
    public class DocumentsAndReportsTests
    {
        /// <summary>
        /// Client for the development storage account; the tests read and delete blobs through it
        /// to confirm what the application wrote.
        /// </summary>
        private static readonly CloudBlobClient Blobs = CloudStorageAccount.DevelopmentStorageAccount.CreateCloudBlobClient();
        /// <summary>
        /// Declared as string constants so they can serve both as InlineData arguments and as URL
        /// parts.
        /// </summary>
        private const string PurchaseOrderID = "0009000e-0000-4000-8000-000000000001";
        private const string ContractID = "0009000c-0000-4000-8000-000000000001";
        private const string SupplierAndinos = "00090008-0000-4000-8000-000000000001";
        private const string SupplierValle = "00090008-0000-4000-8000-000000000002";
        private readonly WebAppFixture _fixture;
        /// <summary>
        /// Admin client created once per test instance and used by all helpers.
        /// </summary>
        private readonly HttpClient _admin;

        public DocumentsAndReportsTests(WebAppFixture fixture)
        {
            _fixture = fixture;
            _admin = fixture.ClientFor("DALTETECAdmin");
            // Power BI settings are read from appsettings.json; point them at this run's sign-in stand-in.
            var settings = PowerBISingleton._powerBIInfraestructure.powerBISettings;
            // xUnit builds a new class instance per test, so both URLs are reset before every
            // test. The authority gets the sign-in path, and the API URL gets the root with a
            // trailing slash.
            settings.AuthorityUri = fixture.SignInUrl + "/adfs/common/";
            settings.ApiUrl = fixture.SignInUrl + "/";
        }

        [Fact]
        public async Task DocumentTemplateIsUploadedToTheContainerAndRemoved()
        {
            // Waits until the blob containers exist before any upload or existence check.
            await FileManagerFunction.Provisioned;
            await _fixture.Page(_admin, "/Document/Index");
            // An empty key creates a new document without a template; its key is read from the
            // reply's Domain.
            var id = (Guid)(await PostDocument(Guid.Empty, "Plantilla nueve", false))["Domain"]["DocumentID"];
            try
            {
                // The file goes under "files" and the stored name under "FileName". An empty reply
                // body means success, and the blob name is FileName plus the file's extension:
                // Plantilla9 + .docx gives Plantilla9.docx.
                var upload = new MultipartFormDataContent
                {
                    { new ByteArrayContent(Encoding.UTF8.GetBytes("plantilla")), "files", "modelo.docx" },
                    { new StringContent("Plantilla9"), "FileName" }
                };
                var uploaded = await _admin.PostAsync("/Document/SaveFile", upload);
                Assert.Equal("", await uploaded.Content.ReadAsStringAsync());
                // Saving with HasTemplate true links the uploaded blob, and the stored
                // TemplatePath becomes that blob's full URI.
                await PostDocument(id, "Plantilla nueve", true);

                var stored = _fixture.Store.Get<Document<Guid>>(id);
                var blob = Blobs.GetContainerReference("documents").GetBlockBlobReference("Plantilla9.docx");
                Assert.Equal(blob.Uri.ToString(), stored.TemplatePath);
                Assert.True(await blob.ExistsAsync());
                // The filter combines a name match with HasTemplate equal to true; exactly this
                // document must come back.
                var list = await Grid("/Document/GetList", "DocumentName~contains~'nueve'~and~HasTemplate~eq~true");
                Assert.Equal(id, (Guid)list["Data"].Single()["DocumentID"]);

                // A new document opened after it does not take (and so remove) its template.
                Assert.Contains("<form data-keep-id data-post=\"/Document/DocumentPost\">", await _fixture.Page(_admin, "/Document/DocumentGet?Id=" + Guid.Empty));
                _fixture.Store.Delete<Document<Guid>>((Guid)(await PostDocument(Guid.Empty, "Otro nueve", false))["Domain"]["DocumentID"]);
                Assert.True(await blob.ExistsAsync());

                Assert.Contains("<span id=\"TemplateFileName\">Plantilla9.docx</span>", await _fixture.Page(_admin, "/Document/DocumentGet?Id=" + id));

                // Saving the same document with HasTemplate false deletes the blob and clears
                // TemplatePath to an empty string.
                await PostDocument(id, "Plantilla nueve", false);
                Assert.False(await blob.ExistsAsync());
                Assert.Equal("", _fixture.Store.Get<Document<Guid>>(id).TemplatePath);

                // An older-format file keeps its own extension, whatever its case.
                var old = new MultipartFormDataContent { { new ByteArrayContent(Encoding.UTF8.GetBytes("acta")), "files", "acta.DOC" }, { new StringContent("Acta9"), "FileName" } };
                Assert.Equal("", await (await _admin.PostAsync("/Document/SaveFile", old)).Content.ReadAsStringAsync());
                // "acta.DOC" uploaded as "Acta9" must land as "Acta9.doc". DeleteIfExistsAsync
                // returns true only if that blob was there, so this line both checks and cleans
                // up.
                Assert.True(await Blobs.GetContainerReference("documents").GetBlockBlobReference("Acta9.doc").DeleteIfExistsAsync());
            }
            finally
            {
                _fixture.Store.Delete<Document<Guid>>(id);
            }
        }

        [Fact]
        public async Task DeleteFileRemovesTheStoredTemplate()
        {
            await FileManagerFunction.Provisioned;
            // The blob and the document pointing at it are created directly, so only DeleteFile
            // goes through the screens. It is a GET by document key.
            var blob = Blobs.GetContainerReference("documents").GetBlockBlobReference("Borrar9.pdf");
            await blob.UploadTextAsync("pdf");
            var document = _fixture.Store.Add(new Document<Guid> { DocumentName = "Para borrar nueve", HasTemplate = true, TemplatePath = blob.Uri.ToString() });
            try
            {
                var response = await _admin.GetAsync("/Document/DeleteFile?Id=" + document.DocumentID);
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.False(await blob.ExistsAsync());
            }
            finally
            {
                _fixture.Store.Delete<Document<Guid>>(document.DocumentID);
            }
        }

        /// <summary>
        /// A length above zero builds a name of that many 'x' characters (251 here), which yields
        /// 400 naming DocumentName. Zero uses the given name, which repeats a seeded document and
        /// yields 505 with the duplicate message.
        /// </summary>
        [Theory]
        [InlineData(251, "Contrato marco nuevo", HttpStatusCode.BadRequest, "DocumentName")]
        [InlineData(0, "Contrato marco", (HttpStatusCode)505, "Ya existe un registro con el nombre Contrato marco")]
        public async Task InvalidOrRepeatedDocumentIsNotSaved(int length, string name, HttpStatusCode status, string message)
        {
            var count = _fixture.Store.All<Document<Guid>>().Count;
            var response = await _admin.PostAsync("/Document/DocumentPost", Json(new { Domain = new { DocumentID = Guid.Empty, DocumentName = length > 0 ? new string('x', length) : name } }));

            Assert.Equal(status, response.StatusCode);
            Assert.Contains(message, await response.Content.ReadAsStringAsync());
            // An unchanged count proves the rejected post stored nothing.
            Assert.Equal(count, _fixture.Store.All<Document<Guid>>().Count);
        }

        [Fact]
        public async Task DeleteButtonIsHiddenForTheUserRole()
        {
            var user = _fixture.ClientFor("DALTETECUser");
            // The user role still sees the Documents menu link; only the delete control is removed
            // from the grid.
            Assert.Contains("<a href=\"/Document/Index\">Documentos</a>", await _fixture.Page(user, "/"));

            Assert.Contains("class=\"DeleteDocument\"", await _fixture.Page(_admin, "/Document/GridDocument"));
            Assert.DoesNotContain("class=\"DeleteDocument\"", await _fixture.Page(user, "/Document/GridDocument"));
        }

        [Fact]
        public async Task FolderFilesAreUploadedListedDownloadedAndDeleted()
        {
            // A fresh folder key per run keeps these files apart from any others in storage.
            var folder = Guid.NewGuid();
            // Both files go in one post, and idProvider names the folder they are stored under.
            var upload = new MultipartFormDataContent
            {
                { new ByteArrayContent(Encoding.UTF8.GetBytes("uno")), "files", "acta.txt" },
                { new ByteArrayContent(Encoding.UTF8.GetBytes("dos")), "files", "rut.pdf" },
                { new StringContent(folder.ToString()), "idProvider" }
            };
            Assert.Equal("", await (await _admin.PostAsync("/FileManager/SubmitFiles", upload)).Content.ReadAsStringAsync());

            var files = await _fixture.Page(_admin, $"/FileManager/GetFiles/{folder}/true");
            Assert.Contains(">acta.txt</a>", files);
            Assert.Contains(">rut.pdf</a>", files);

            // Download takes the folder/name path. It returns the content, with a
            // Content-Disposition file name that has no folder part.
            var download = await _admin.GetAsync($"/FileManager/DownloadFile?fileName={folder}/acta.txt");
            Assert.Equal("uno", await download.Content.ReadAsStringAsync());
            Assert.Equal("acta.txt", download.Content.Headers.ContentDisposition.FileName);

            var deleted = await _admin.PostAsync($"/FileManager/DeleteFile?fileName={folder}/acta.txt", null);
            // DeleteFile replies with the path it removed.
            Assert.Equal($"{folder}/acta.txt", await deleted.Content.ReadAsStringAsync());
            files = await _fixture.Page(_admin, $"/FileManager/GetFiles/{folder}/false");
            Assert.DoesNotContain("acta.txt", files);
            Assert.Contains(">rut.pdf</a>", files);
            // Listed with the trailing flag false, the page has no SetFiles markup.
            Assert.DoesNotContain("SetFiles", files);
        }

        [Theory]
        [InlineData("/Dashboard/BiddingByCategories", false, 100)]
        [InlineData("/Dashboard/BiddingByState", true, 100)]
        [InlineData("/Dashboard/SupplierByCategories", false, 100)]
        [InlineData("/Dashboard/PurchaseOrderBySupplier", false, 3)]
        public async Task DashboardChartsAreSortedCountsFromTheBackend(string url, bool ascending, int most)
        {
            // Each chart is a JSON array of DashboardName/DashboardValue items. Values must be
            // non-empty, at most 'most' long, and sorted: ascending for BiddingByState and
            // descending for the rest. For example, PurchaseOrderBySupplier may return at most 3.
            var values = (await PostJson(url)).Select(v => (int)v["DashboardValue"]).ToList();

            Assert.NotEmpty(values);
            Assert.True(values.Count <= most);
            Assert.Equal(ascending ? values.OrderBy(v => v) : values.OrderByDescending(v => v), values);
        }

        [Fact]
        public async Task BiddingsByCategoryCountsEachBiddingOfTheCategory()
        {
            var category = _fixture.Store.Add(new Category<Guid> { CategoryName = "Reactivos nueve" });
            // Links the first two stored biddings to the new category, so its chart value must be
            // exactly 2.
            var biddings = _fixture.Store.All<Bidding<Guid>>().Take(2).Select(b => _fixture.Store.Add(new BiddingCategory<Guid> { Bidding = b, Category = category })).ToList();
            try
            {
                var chart = await PostJson("/Dashboard/BiddingByCategories");
                Assert.Equal(2, (int)chart.Single(v => (string)v["DashboardName"] == "Reactivos nueve")["DashboardValue"]);
            }
            finally
            {
                // Links are deleted before the category they point at.
                biddings.ForEach(b => _fixture.Store.Delete<BiddingCategory<Guid>>(b.BiddingCategoryID));
                _fixture.Store.Delete<Category<Guid>>(category.CategoryID);
            }
        }

        [Fact]
        public async Task PurchaseOrderReportShowsItsHeaderAndLines()
        {
            // The rendered report shows its header and one table row per line: code, description,
            // quantity and note.
            var report = await _fixture.Page(_admin, "/DevExpressReporting/PurchaseOrder?Id=" + PurchaseOrderID);

            Assert.Contains("<h2>Orden de compra OC-0901</h2>", report);
            Assert.Contains("<td>Laboratorios Andinos S.A.S.</td>", report);
            Assert.Contains("<td>ONC-100</td><td>Paclitaxel 300 mg</td><td>30</td><td>Primera entrega</td>", report);
            Assert.Contains("<td>ONC-200</td><td>Carboplatino 450 mg</td><td>20</td><td>Urgente</td>", report);
        }

        [Theory]
        [InlineData(SupplierAndinos, 2)]
        [InlineData(SupplierValle, 0)]
        public async Task ContractReportShowsTheLinesOfTheSupplier(string supplier, int lines)
        {
            var report = await _fixture.Page(_admin, $"/DevExpressReporting/Contract/{ContractID}/{supplier}");

            Assert.Contains("<h2>Contrato CON-0901</h2>", report);
            Assert.Contains("<td>2026-01-15 a 2026-12-31</td>", report);
            // Counts "<td>ONC-" occurrences: splitting on them gives one more piece than matches,
            // so two lines give 3 pieces, or 2. The Andinos supplier has two lines and Valle none.
            Assert.Equal(lines, report.Split("<td>ONC-").Length - 1);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task ReportLayoutIsSavedListedAndLoaded(bool azure)
        {
            await FileManagerFunction.Provisioned;
            // A unique temp folder per run. The name suffix differs by mode, so the two theory
            // rows never share a blob.
            var folder = Path.Combine(Path.GetTempPath(), "reports9-" + Guid.NewGuid());
            var name = "OrdenDeCompra9" + (azure ? "Blob" : "Carpeta");
            // IsAzureDeploy is static, so its old value is kept and restored in finally for the
            // other tests.
            var wasAzure = MyBlobStorage.IsAzureDeploy;
            MyBlobStorage.IsAzureDeploy = azure;
            try
            {
                // In Azure mode the layout must land as a blob; otherwise no blob may exist. In
                // both modes the saved name appears in GetUrls, GetData returns layout XML
                // carrying DataMember, and an unknown name throws FaultException.
                var storage = new Galsavel.Milefen.UI.WebAdmin.Extensions.ReportStorageWebExtension(folder);
                storage.SetData(new XtraReport { Name = name, DataMember = "GetPurchaseOrder" }, name);

                Assert.Contains(name, storage.GetUrls().Keys);
                Assert.Contains("DataMember=\"GetPurchaseOrder\"", Encoding.UTF8.GetString(storage.GetData(name)));
                Assert.Equal(azure, await Blobs.GetContainerReference("reports").GetBlockBlobReference(name + ".repx").ExistsAsync());
                Assert.Throws<FaultException>(() => storage.GetData("NoExiste9"));
            }
            finally
            {
                MyBlobStorage.IsAzureDeploy = wasAzure;
                await Blobs.GetContainerReference("reports").GetBlockBlobReference(name + ".repx").DeleteIfExistsAsync();
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Report 1 is embedded and shows its report key, while report 7 shows the invalid-report
        /// error.
        /// </summary>
        [Theory]
        [InlineData(1, "<dd id=\"ReportID\">8d4a1c9b-0e2f-4a6b-9c9d-1e3f5a7b9c10</dd>")]
        [InlineData(7, "<p class=\"error\" id=\"ReportError\">Reporte no válido</p>")]
        public async Task PowerBIReportIsEmbeddedOnlyWhenItExists(int report, string expected)
        {
            var page = await _fixture.Page(_admin, "/Reporting/Index/" + report);

            Assert.Contains(expected, page);
            // Comparing against report == 1 checks both directions: the embed URL appears for
            // report 1 and is absent for report 7.
            Assert.Equal(report == 1, page.Contains("/reportEmbed?reportId=8d4a1c9b-0e2f-4a6b-9c9d-1e3f5a7b9c10"));
        }

        [Fact]
        public async Task PowerBIReportShowsTheReasonWhenNoTokenIsIssued()
        {
            // A random ApplicationId makes sign-in refuse the token. The page must then show the
            // refusal text and no embed element, and the shared setting is restored in finally.
            var settings = PowerBISingleton._powerBIInfraestructure.powerBISettings;
            var applicationId = settings.ApplicationId;
            settings.ApplicationId = Guid.NewGuid().ToString();
            try
            {
                var page = await _fixture.Page(_admin, "/Reporting/Index/0");

                Assert.Contains("id=\"ReportError\"", page);
                Assert.Contains("Invalid client id or secret.", page);
                Assert.DoesNotContain("id=\"ReportEmbed\"", page);
            }
            finally
            {
                settings.ApplicationId = applicationId;
            }
        }

        /// <summary>
        /// Used for both creating (empty key) and editing; it asserts OK before parsing the JSON
        /// reply.
        /// </summary>
        private async Task<JObject> PostDocument(Guid id, string name, bool hasTemplate)
        {
            var response = await _admin.PostAsync("/Document/DocumentPost", Json(new { Domain = new { DocumentID = id, DocumentName = name, HasTemplate = hasTemplate } }));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Posts with no body and expects a JSON array, which the chart tests read.
        /// </summary>
        private async Task<JArray> PostJson(string url)
        {
            var response = await _admin.PostAsync(url, null);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JArray.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Always sorts by DocumentName ascending. It does not assert the status, so a failing call
        /// surfaces as a parse or assertion error.
        /// </summary>
        private async Task<JObject> Grid(string url, string filter)
        {
            var response = await _admin.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string> { { "page", "1" }, { "pageSize", "10" }, { "sort", "DocumentName-asc" }, { "filter", filter } }));
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Serialises with JsonConvert and sends the body as UTF-8 JSON.
        /// </summary>
        private static StringContent Json(object body)
        {
            return new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }
    }
}
