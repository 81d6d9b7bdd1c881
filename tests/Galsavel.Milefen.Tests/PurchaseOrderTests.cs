/*
 * Drives the purchase order pages and actions end to end through HTTP clients from the shared web
 * fixture, then checks each outcome in the returned HTML or JSON and directly in the fixture's
 * store. Tests that write data either seed an order with NewOrder or create one through the Save
 * action, and they delete it again with Remove so the seeded data stays as the other tests expect.
 * Work that an action finishes after it has responded is awaited by polling with Eventually,
 * against either the store or the backend's event messages read by Events. Spreadsheet inputs are
 * built in memory by Workbook and sent as multipart files by Upload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// Purchase orders: lists by status, creation from a contract, edition, confirmation,
    /// cancellation, detail and dispatches, spreadsheet loads and rejected products.
    /// </summary>
    [Collection("web")]
    public class PurchaseOrderTests
    {
        /// <summary>
        /// Route prefix shared by every request in this class; actions are appended to it without a
        /// leading slash.
        /// </summary>
        private const string Po = "/PurchaseOrderSystem/";
        /// <summary>
        /// Ids of seeded order statuses. The tests compare them both with values rendered into
        /// pages and with the status ids held in the store.
        /// </summary>
        private static readonly Guid Created = Guid.Parse("00000012-0000-4000-8000-000000000001");
        private static readonly Guid Sent = Guid.Parse("00000012-0000-4000-8000-000000000002");
        private static readonly Guid Agreed = Guid.Parse("00000012-0000-4000-8000-000000000003");
        private static readonly Guid Completed = Guid.Parse("00000012-0000-4000-8000-000000000004");
        private static readonly Guid Cancelled = Guid.Parse("00000012-0000-4000-8000-000000000005");
        /// <summary>
        /// Seeded contract, supplier and product ids. The contract line ties the product to the
        /// contract, and the tests expect it to allow 1000 units.
        /// </summary>
        private static readonly Guid Contract1 = Guid.Parse("00120006-0000-4000-8000-000000000001");
        private static readonly Guid Supplier1 = Guid.Parse("00120002-0000-4000-8000-000000000001");
        private static readonly Guid Acetaminofen = Guid.Parse("00120003-0000-4000-8000-000000000001");
        private static readonly Guid AcetaminofenInContract = Guid.Parse("00120007-0000-4000-8000-000000000001");
        /// <summary>
        /// Seeded order that already has a dispatch, and the dispatch detail whose price the
        /// price-edit test changes.
        /// </summary>
        private static readonly Guid DispatchedOrder = Guid.Parse("0012000c-0000-4000-8000-000000000003");
        private static readonly Guid Dispatch = Guid.Parse("0012000e-0000-4000-8000-000000000001");
        /// <summary>
        /// Fixture shared by the "web" collection. xUnit runs the tests of one collection one after
        /// another, so a test that changes seeded data must restore it before it ends.
        /// </summary>
        private readonly WebAppFixture _fixture;

        public PurchaseOrderTests(WebAppFixture fixture)
        {
            _fixture = fixture;
        }

        private static Task<HttpResponseMessage> Post(HttpClient client, string action, Dictionary<string, string> fields)
        {
            // Sends the fields as a URL-encoded form, which is the shape the server's model
            // binding reads, as in keys such as "ListPurchaseOrderProduct[0].Product.ProductID".
            return client.PostAsync(Po + action, new FormUrlEncodedContent(fields));
        }

        private static async Task<JObject> Grid(HttpClient client, string action, Dictionary<string, string> extra, string filter = "", string sort = "")
        {
            // Copies the caller's fields, then adds the fixed paging, filter and sort keys with
            // the collection initializer. Dictionary.Add throws if extra already holds any of
            // these four keys. A page size of 50 keeps the seeded rows on the first page.
            var fields = new Dictionary<string, string>(extra) { { "page", "1" }, { "pageSize", "50" }, { "filter", filter }, { "sort", sort } };
            var response = await Post(client, action, fields);
            // Fails the test on any status other than 200 before parsing the body, so callers can
            // index the JSON without checking it themselves.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// An order of the first contract in the status given, with one line of 10 units, straight
        /// into the store.
        /// </summary>
        private Guid NewOrder(Guid status, string code)
        {
            // Store.Add returns the stored order, and its PurchaseOrderID is what the line below
            // links to. The related entities carry only their ids.
            var order = _fixture.Store.Add(new PurchaseOrder<Guid>
            {
                PurchaseOrderCode = code,
                PurchaseOrderName = "Prueba " + code,
                PurchaseOrderDate = DateTime.Today,
                PurchaseOrderStatus = new PurchaseOrderStatus<Guid> { PurchaseOrderStatusID = status },
                Contract = new Contract<Guid> { ContractID = Contract1 },
                Supplier = new Galsavel.Milefen.Core.Domain.Supplier.Supplier<Guid> { SupplierID = Supplier1 }
            });
            // The line's available quantity of 1000 matches the contract's limit, so a rejection
            // test can show the 10 units without any other setup.
            _fixture.Store.Add(new PurchaseOrderProduct<Guid>
            {
                PurchaseOrder = new PurchaseOrder<Guid> { PurchaseOrderID = order.PurchaseOrderID },
                Product = new Product<Guid> { ProductID = Acetaminofen },
                ContractProduct = new ContractProduct<Guid> { ContractProductID = AcetaminofenInContract },
                PurchaseOrderProductQuantity = 10,
                PurchaseOrderProductQuantityAvailable = 1000
            });
            return order.PurchaseOrderID;
        }

        private void Remove(Guid order)
        {
            // Deletes the lines before the order, so no line is left pointing at a missing order.
            // The Get check lets a test call Remove on an order that was never stored or is
            // already gone.
            foreach (var line in Lines(order)) _fixture.Store.Delete<PurchaseOrderProduct<Guid>>(line.PurchaseOrderProductID);
            if (_fixture.Store.Get<PurchaseOrder<Guid>>(order) != null) _fixture.Store.Delete<PurchaseOrder<Guid>>(order);
        }

        private List<PurchaseOrderProduct<Guid>> Lines(Guid order)
        {
            // Scans every stored line. The null-conditional skips lines that have no order instead
            // of throwing.
            return _fixture.Store.All<PurchaseOrderProduct<Guid>>().Where(l => l.PurchaseOrder?.PurchaseOrderID == order).ToList();
        }

        /// <summary>
        /// Waits for what an action starts without awaiting it.
        /// </summary>
        private static async Task<bool> Eventually(Func<bool> condition)
        {
            // Wraps a synchronous check so that both kinds of condition share one polling loop.
            return await Eventually(() => Task.FromResult(condition()));
        }

        private static async Task<bool> Eventually(Func<Task<bool>> condition)
        {
            // Polls up to 50 times with 100 ms between tries, about five seconds in all. It
            // returns false on timeout rather than throwing, so callers wrap it in Assert.True.
            for (var i = 0; i < 50; i++)
            {
                if (await condition()) return true;
                await Task.Delay(100);
            }
            return false;
        }

        private async Task<List<string>> Events()
        {
            // Uses its own HttpClient against the backend URL, not the signed-in web client, and
            // keeps only the Message field of each event.
            using var http = new HttpClient();
            return JArray.Parse(await http.GetStringAsync(_fixture.BackendUrl + "/api/Events")).Select(e => (string)e["Message"]).ToList();
        }

        private static byte[] Workbook(params object[][] rows)
        {
            using var package = new ExcelPackage();
            var sheet = package.Workbook.Worksheets.Add("Productos");
            // EPPlus cells are 1-based, so rows[0] becomes the sheet's first row, which callers
            // use as the header. A null value leaves its cell empty.
            for (var r = 0; r < rows.Length; r++)
                for (var c = 0; c < rows[r].Length; c++) sheet.Cells[r + 1, c + 1].Value = rows[r][c];
            return package.GetAsByteArray();
        }

        private static Task<HttpResponseMessage> Upload(HttpClient client, string action, byte[] file)
        {
            // The part is named "files" and the file ends in .xlsx. The load tests show that a
            // .csv name alone makes the server refuse the file.
            var content = new MultipartFormDataContent { { new ByteArrayContent(file), "files", "ordenes.xlsx" } };
            return client.PostAsync(Po + action, content);
        }

        /// <summary>
        /// Follows the landing page's links down to the status lists, then queries the list grid. A
        /// descending sort on code must put OC-1201 first among the filtered Created orders. An
        /// empty status id must let the text filter reach orders of any status, since it finds a
        /// cancelled one.
        /// </summary>
        [Fact]
        public async Task LandingListsTheOrdersByStatus()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            Assert.Contains("<a href=\"/PurchaseOrderSystem/CreatePurchaseOrderForOption1\">", await _fixture.Page(client, "/"));
            var landing = await _fixture.Page(client, Po + "CreatePurchaseOrderForOption1");
            Assert.Contains($"id=\"po-default-status\" value=\"{Created}\"", landing);
            Assert.Contains("data-load=\"/PurchaseOrderSystem/IndexPurchaseOrder\"", landing);
            Assert.Contains("data-load=\"/PurchaseOrderSystem/PurchaseOrderCreated\"", await _fixture.Page(client, Po + "IndexPurchaseOrder"));
            Assert.Contains("id=\"po-created\"", await _fixture.Page(client, Po + "PurchaseOrderCreated"));
            Assert.Contains("id=\"po-sended\"", await _fixture.Page(client, Po + "PurchaseOrderSended"));
            Assert.Contains($"id=\"po-sended-status\" value=\"{Sent}\"", await _fixture.Page(client, Po + "CreatePurchaseOrderForOption3"));

            var created = await Grid(client, "ListByGetParenIdGrid", new() { { "PurchaseOrderStatusID", Created.ToString() } }, "SupplierName~contains~'Caribe'", "PurchaseOrderCode-desc");
            Assert.Equal("OC-1201", (string)created["Data"][0]["PurchaseOrderCode"]);
            Assert.All(created["Data"], o => Assert.Equal("Creada", (string)o["PurchaseOrderStatus"]["PurchaseOrderStatusName"]));
            var byName = await Grid(client, "ListByGetParenIdGrid", new() { { "PurchaseOrderStatusID", Guid.Empty.ToString() } }, "PurchaseOrderStatusName~contains~'Cancelada'~and~ContractCode~contains~'CON-1202'");
            Assert.Equal("OC-1204", (string)byName["Data"].Single()["PurchaseOrderCode"]);
        }

        /// <summary>
        /// A user-role client reads the contract's products and then saves an order. The second
        /// line is posted with quantity 0 and no contract line, and the test expects it to be
        /// dropped, leaving exactly one stored line of 25 units. The code is assigned on save with
        /// an "OC-" prefix, and the order starts as Created.
        /// </summary>
        [Fact]
        public async Task OrderIsCreatedFromAContractWithItsProducts()
        {
            var client = _fixture.ClientFor("DALTETECUser");
            var page = await _fixture.Page(client, Po + "CreatePurchaseOrderForOption1PartiesInformation");
            Assert.Contains($"id=\"po-created-status\" value=\"{Created}\"", page);
            Assert.Contains("El código se asigna al guardar.", await _fixture.Page(client, Po + "Create"));

            var contracts = await Grid(client, "PurchaseOrderSuppliderReadCreate", new());
            Assert.Contains(contracts["Data"], c => (string)c["ContractCode"] == "CON-1201");
            var products = await Grid(client, "GetListProductByContract", new() { { "SupplierID", Supplier1.ToString() }, { "ContractID", Contract1.ToString() } });
            var first = products["Data"].Single(p => (string)p["Product"]["ProductSKU"] == "OC-MED-001");
            Assert.Equal(1000, (int)first["PurchaseOrderProductQuantityAvailable"]);
            Assert.Equal(0, (int)first["PurchaseOrderProductQuantity"]);

            var name = "Pedido " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var response = await Post(client, "Save", new()
            {
                { "ContractID", Contract1.ToString() }, { "SupplierID", Supplier1.ToString() }, { "Domain.PurchaseOrderName", name },
                { "ListPurchaseOrderProduct[0].Product.ProductID", Acetaminofen.ToString() },
                { "ListPurchaseOrderProduct[0].ContractProduct.ContractProductID", AcetaminofenInContract.ToString() },
                { "ListPurchaseOrderProduct[0].PurchaseOrderProductQuantity", "25" },
                { "ListPurchaseOrderProduct[1].Product.ProductID", "00120003-0000-4000-8000-000000000002" },
                { "ListPurchaseOrderProduct[1].PurchaseOrderProductQuantity", "0" }
            });
            Assert.Equal("\"OK\"", await response.Content.ReadAsStringAsync());
            // The random name is the only way to find the order the server created, because Save
            // answers with a plain "OK" and no id.
            var order = _fixture.Store.All<PurchaseOrder<Guid>>().Single(o => o.PurchaseOrderName == name);
            try
            {
                Assert.Equal(Created, order.PurchaseOrderStatus.PurchaseOrderStatusID);
                Assert.StartsWith("OC-", order.PurchaseOrderCode);
                Assert.Equal(Supplier1, order.Supplier.SupplierID);
                Assert.Equal(25, Lines(order.PurchaseOrderID).Single().PurchaseOrderProductQuantity);
            }
            finally
            {
                Remove(order.PurchaseOrderID);
            }
        }

        /// <summary>
        /// Quantity 0 fails the rule that at least one product needs a quantity. 1001 is one unit
        /// over the 1000 the contract allows. Both are answered with status 505 and the message in
        /// the body, and neither may leave an order in the store.
        /// </summary>
        [Theory]
        [InlineData("0", "Indique la cantidad de al menos un producto")]
        [InlineData("1001", "supera la del contrato (1000)")]
        public async Task OrderWithoutValidQuantitiesIsRefused(string quantity, string message)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var name = "Rechazada " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var response = await Post(client, "Save", new()
            {
                { "ContractID", Contract1.ToString() }, { "Domain.PurchaseOrderName", name },
                { "ListPurchaseOrderProduct[0].Product.ProductID", Acetaminofen.ToString() },
                { "ListPurchaseOrderProduct[0].PurchaseOrderProductQuantity", quantity }
            });
            Assert.Equal((HttpStatusCode)505, response.StatusCode);
            Assert.Contains(message, await response.Content.ReadAsStringAsync());
            Assert.DoesNotContain(_fixture.Store.All<PurchaseOrder<Guid>>(), o => o.PurchaseOrderName == name);
        }

        [Fact]
        public async Task LogisticOperatorGivesTheDeliveryAddress()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Switches the first company's type so the form turns on the logistic field. The
            // original type id is kept so that the finally block can put it back for later tests
            // in the collection.
            var company = _fixture.Store.All<Company<Guid>>().First();
            var type = company.CompanyType.CompanyTypeID;
            company.CompanyType = new Galsavel.Milefen.Core.Domain.IFF.CompanyType<Guid> { CompanyTypeID = Guid.Parse("00050006-0000-4000-8000-000000000002") };
            _fixture.Store.Update(company);
            var name = "Operador " + Guid.NewGuid().ToString("N").Substring(0, 8);
            try
            {
                Assert.Contains("id=\"po-logistic\" value=\"true\"", await _fixture.Page(client, Po + "CreatePurchaseOrderForOption1PartiesInformation"));
                // The response is not checked here. The assertion after it instead reads the
                // delivery address that the posted AddressID should have set on the stored order.
                await Post(client, "Save", new()
                {
                    { "ContractID", Contract1.ToString() }, { "Domain.PurchaseOrderName", name }, { "AddressID", "00120009-0000-4000-8000-000000000001" },
                    { "ListPurchaseOrderProduct[0].Product.ProductID", Acetaminofen.ToString() },
                    { "ListPurchaseOrderProduct[0].PurchaseOrderProductQuantity", "5" }
                });
                Assert.Equal("Calle 10 # 20-30", _fixture.Store.All<PurchaseOrder<Guid>>().Single(o => o.PurchaseOrderName == name).CustomerAddress.AddressNumber);
            }
            finally
            {
                company.CompanyType = new Galsavel.Milefen.Core.Domain.IFF.CompanyType<Guid> { CompanyTypeID = type };
                _fixture.Store.Update(company);
                // SingleOrDefault is used because the order may not exist if Save failed, and
                // cleanup must not throw on top of the original failure.
                var order = _fixture.Store.All<PurchaseOrder<Guid>>().SingleOrDefault(o => o.PurchaseOrderName == name);
                if (order != null) Remove(order.PurchaseOrderID);
            }
        }

        /// <summary>
        /// Keeps the product as read before the test and writes it back at the end, because
        /// UpdateProductSystemService overwrites its last quantity and price.
        /// </summary>
        [Fact]
        public async Task HeaderAndLinesAreEdited()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var id = NewOrder(Agreed, "OC-E" + Guid.NewGuid().ToString("N").Substring(0, 6));
            var stored = _fixture.Store.Get<Product<Guid>>(Acetaminofen);
            try
            {
                // Both Edit actions answer: the list (PurchaseOrder/Edit) and one order's form.
                Assert.Contains("data-url=\"/PurchaseOrderSystem/ListByGetParenIdGrid\"", await _fixture.Page(client, Po + "Edit"));
                var form = await _fixture.Page(client, Po + "Edit/" + id);
                Assert.Contains("action=\"/PurchaseOrderSystem/PurchaseOrderSysCreateEdit\"", form);
                Assert.Contains("1 productos", form);

                // The header post changes name, code and reason but not contract or date, and the
                // following assertions check that those two keep their values. The reason id is
                // stored as a link that resolves to the reason's name.
                var saved = await Post(client, "PurchaseOrderSysCreateEdit", new()
                {
                    { "Domain.PurchaseOrderID", id.ToString() }, { "Domain.PurchaseOrderName", "Nombre editado" }, { "Domain.PurchaseOrderCode", "OC-EDITADA" },
                    { "PurchaseOrderReasonID", "0012000a-0000-4000-8000-000000000001" }, { "PurchaseOrderReasonComment", "Fin de mes" }, { "AddressID", Guid.Empty.ToString() }
                });
                Assert.Equal("\"ok\"", await saved.Content.ReadAsStringAsync());
                var order = _fixture.Store.Get<PurchaseOrder<Guid>>(id);
                Assert.Equal(("Nombre editado", "OC-EDITADA", "Consumo mensual"), (order.PurchaseOrderName, order.PurchaseOrderCode, order.PurchaseOrderReason.PurchaseOrderReasonName));
                Assert.Equal(Contract1, order.Contract.ContractID);
                Assert.Equal(DateTime.Today, order.PurchaseOrderDate);

                Assert.Contains("id=\"po-data-entry\"", await _fixture.Page(client, Po + "CreateEdit?Id=" + id));
                var line = Lines(id).Single();
                var lineFields = new Dictionary<string, string>
                {
                    { "model[0].PurchaseOrderProductID", line.PurchaseOrderProductID.ToString() }, { "model[0].PurchaseOrderProductQuantity", "12" },
                    { "model[0].Product.ProductID", Acetaminofen.ToString() }
                };
                // The same fields go to two actions. The first sets the line's quantity to 12. The
                // second carries that quantity onto the product, which then shows 12 with a last
                // price of 120.5.
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "UpdateProductSystemOrder", lineFields)).StatusCode);
                Assert.Equal(12, Lines(id).Single().PurchaseOrderProductQuantity);
                Assert.Equal(HttpStatusCode.OK, (await Post(client, "UpdateProductSystemService", lineFields)).StatusCode);
                var product = _fixture.Store.Get<Product<Guid>>(Acetaminofen);
                Assert.Equal((12, 120.5m), (product.LastQuantity, product.LastPrice));
            }
            finally
            {
                _fixture.Store.Update(stored);
                Remove(id);
            }
        }

        /// <summary>
        /// A duplicate code (OC-1201 belongs to a seeded order) and an unknown order id both come
        /// back as status 505 with the message in the body. For the unknown id, no order is
        /// created, so only the duplicate case needs cleanup.
        /// </summary>
        [Theory]
        [InlineData("OC-1201", "Ya existe una orden de compra con el código OC-1201")]
        [InlineData(null, "La orden de compra no existe")]
        public async Task EditionFaultsReachTheForm(string code, string message)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var id = code == null ? Guid.NewGuid() : NewOrder(Created, "OC-F" + Guid.NewGuid().ToString("N").Substring(0, 6));
            try
            {
                var response = await Post(client, "PurchaseOrderSysCreateEdit", new() { { "Domain.PurchaseOrderID", id.ToString() }, { "Domain.PurchaseOrderCode", code ?? "X" } });
                Assert.Equal((HttpStatusCode)505, response.StatusCode);
                Assert.Contains(message, await response.Content.ReadAsStringAsync());
                // The edit page for an id that does not exist is refused the same way as the post.
                if (code == null) Assert.Equal((HttpStatusCode)505, (await client.GetAsync(Po + "Edit/" + id)).StatusCode);
            }
            finally
            {
                if (code != null) Remove(id);
            }
        }

        [Fact]
        public async Task ChosenOrdersAreConfirmedWithTheirConditions()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var one = NewOrder(Created, "OC-C" + Guid.NewGuid().ToString("N").Substring(0, 6));
            var two = NewOrder(Created, "OC-C" + Guid.NewGuid().ToString("N").Substring(0, 6));
            try
            {
                Assert.Contains("id=\"btnConfirm\"", await _fixture.Page(client, Po + "List"));
                // The query string selects the two orders. The confirmation post that follows
                // carries no order ids, yet both orders get confirmed, so the selection has to
                // come from this request in the same client's session.
                var conditions = await _fixture.Page(client, $"{Po}UpdateList?ListOptions[0].PurchaseOrderID={one}&ListOptions[1].PurchaseOrderID={two}");
                Assert.Contains("action=\"/PurchaseOrderSystem/ConfirmationModal\"", conditions);
                Assert.Contains("Órdenes: 2", conditions);

                var response = await Post(client, "ConfirmationModal", new()
                {
                    { "AddressID", "00120009-0000-4000-8000-000000000001" }, { "PurchaseOrderReasonID", "0012000a-0000-4000-8000-000000000002" }, { "PurchaseOrderReasonComment", "Urgente" }
                });
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                // Confirmation completes after the response, so the test polls until the second
                // order reaches Agreed and then reads the first order directly, checking its
                // status, address, reason name and comment.
                Assert.True(await Eventually(() => _fixture.Store.Get<PurchaseOrder<Guid>>(two).PurchaseOrderStatus.PurchaseOrderStatusID == Agreed));
                var order = _fixture.Store.Get<PurchaseOrder<Guid>>(one);
                Assert.Equal((Agreed, "Calle 10 # 20-30", "Reposición urgente", "Urgente"),
                    (order.PurchaseOrderStatus.PurchaseOrderStatusID, order.CustomerAddress.AddressNumber, order.PurchaseOrderReason.PurchaseOrderReasonName, order.PurchaseOrderReasonComment));
            }
            finally
            {
                Remove(one);
                Remove(two);
            }
        }

        /// <summary>
        /// The user role still gets the confirm container but not the button.
        /// </summary>
        [Fact]
        public async Task ConfirmButtonIsHiddenFromUsers()
        {
            var list = await _fixture.Page(_fixture.ClientFor("DALTETECUser"), Po + "List");
            Assert.Contains("id=\"po-confirm\"", list);
            Assert.DoesNotContain("id=\"btnConfirm\"", list);
        }

        /// <summary>
        /// A Created order shows the cancel button and moves to Cancelled with the reason stored. A
        /// Completed order has no button, its cancel is answered with 505, and its status stays
        /// unchanged.
        /// </summary>
        [Theory]
        [InlineData("Created", HttpStatusCode.OK)]
        [InlineData("Completed", (HttpStatusCode)505)]
        public async Task OpenOrdersAreCancelled(string status, HttpStatusCode expected)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var from = status == "Created" ? Created : Completed;
            var id = NewOrder(from, "OC-K" + Guid.NewGuid().ToString("N").Substring(0, 6));
            try
            {
                Assert.Equal(status == "Created", (await _fixture.Page(client, Po + "_DetailPurchaseOrdrn?Id=" + id)).Contains("id=\"po-cancel\""));
                var response = await Post(client, "Cancel", new() { { "Domain.PurchaseOrderID", id.ToString() }, { "Domain.PurchaseOrderStatusReason", "Ya no se necesita" } });
                Assert.Equal(expected, response.StatusCode);
                var order = _fixture.Store.Get<PurchaseOrder<Guid>>(id);
                Assert.Equal(expected == HttpStatusCode.OK ? Cancelled : from, order.PurchaseOrderStatus.PurchaseOrderStatusID);
                if (expected == HttpStatusCode.OK) Assert.Equal("Ya no se necesita", order.PurchaseOrderStatusReason);
            }
            finally
            {
                Remove(id);
            }
        }

        /// <summary>
        /// Reads only seeded data. The dispatched order can be approved but not cancelled, and its
        /// single dispatched line holds the delivery guide and the carrier's tracking link.
        /// TraceShipping must echo that link as an href after it has been escaped into the query.
        /// An unknown id is answered with 505.
        /// </summary>
        [Fact]
        public async Task DetailShowsDispatchesTrackingAndBills()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var detail = await _fixture.Page(client, Po + "_DetailPurchaseOrdrn?Id=" + DispatchedOrder);
            Assert.Contains("Jeringas enero", detail);
            Assert.Contains("Insumos Hospitalarios", detail);
            Assert.Contains("id=\"po-approve\"", detail);
            Assert.DoesNotContain("id=\"po-cancel\"", detail);
            Assert.Contains("Productos enviados de la orden OC-1203", await _fixture.Page(client, Po + "_PurchaseOrdrnProductSent?Id=" + DispatchedOrder));
            var sended = (await Grid(client, "ListByGetParenIdGrid", new() { { "PurchaseOrderStatusID", Sent.ToString() } }, "PurchaseOrderCode~contains~'OC-0001'"))["Data"].Single();
            Assert.Equal(1, (int)(await Grid(client, "ListProductPaginadoByPurchaseOrderID", new() { { "PurchaseOrderID", (string)sended["PurchaseOrderID"] } }))["Total"]);

            var row = (await Grid(client, "ListProductByPurchaseOrderID", new() { { "PurchaseOrderID", DispatchedOrder.ToString() } }))["Data"].Single();
            Assert.Equal("GUIA-7781", (string)row["PurchaseOrderProductDeliveryGuide"]);
            var paged = await Grid(client, "ListProductPaginadoByPurchaseOrderID", new() { { "PurchaseOrderID", DispatchedOrder.ToString() } });
            Assert.Equal(1, (int)paged["Total"]);
            var uri = (string)row["LogisticCompany"]["LogisticCompanyTrackingURI"];
            Assert.Contains($"href=\"{uri}\"", await _fixture.Page(client, Po + "TraceShipping?URI=" + Uri.EscapeDataString(uri)));
            Assert.Equal((HttpStatusCode)505, (await client.GetAsync(Po + "_DetailPurchaseOrdrn?Id=" + Guid.NewGuid())).StatusCode);
        }

        [Fact]
        public async Task DispatchPriceIsEditedAndBillsApproved()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // Offer whose price the dispatch detail reaches. It is kept so that the finally block
            // can restore it after the price is changed to 900.
            var offer = _fixture.Store.Get<ProductSupplierProduct<Guid>>(Guid.Parse("00120004-0000-4000-8000-000000000003"));
            var id = NewOrder(Sent, "OC-B" + Guid.NewGuid().ToString("N").Substring(0, 6));
            try
            {
                await Post(client, "EditarPrecioProductoDetalle", new()
                {
                    { "ListOptions[0].PurchaseOrderProductDetailID", Dispatch.ToString() }, { "ListOptions[0].BiddingOfferSupplier.ProductSupplierProduct.Price", "900" }
                });
                Assert.Equal(900m, _fixture.Store.Get<ProductSupplierProduct<Guid>>(offer.ProductSupplierProductID).Price);

                // Approving answers with the order id as JSON and moves the order to a status
                // named "Facturas aprobadas".
                var approved = await Post(client, "ApproveBillsDischarged", new() { { "Domain.PurchaseOrderID", id.ToString() } });
                Assert.Equal(id, Guid.Parse((string)JObject.Parse(await approved.Content.ReadAsStringAsync())["PurchaseOrderID"]));
                Assert.Equal("Facturas aprobadas", _fixture.Store.Get<PurchaseOrder<Guid>>(id).PurchaseOrderStatus.PurchaseOrderStatusName);
            }
            finally
            {
                _fixture.Store.Update(offer);
                Remove(id);
            }
        }

        [Fact]
        public async Task TemplateIsDownloadedFilledAndLoadedIntoOrders()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var template = await client.GetAsync(Po + "GetTemplate");
            // The template's Productos sheet must carry these seven headers in order, the same
            // order the upload below uses.
            using (var package = new ExcelPackage(new MemoryStream(await template.Content.ReadAsByteArrayAsync())))
            {
                var sheet = package.Workbook.Worksheets["Productos"];
                Assert.Equal(new object[] { "SKU Producto", "Cantidad", "Comentario", "Proveedor", "Orden de compra", "Motivo", "Comentario motivo" },
                    Enumerable.Range(1, 7).Select(c => sheet.Cells[1, c].Value).ToArray());
            }

            var name = "Masiva " + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Rows are grouped into one order by the "Orden de compra" column, so both known SKUs
            // land in the order named here even though one row has no supplier. The unknown SKU
            // creates no line. It is only reported as an event, which the test expects to name
            // that SKU and the uploading user.
            var file = Workbook(
                new object[] { "SKU Producto", "Cantidad", "Comentario", "Proveedor", "Orden de compra", "Motivo", "Comentario motivo" },
                new object[] { "OC-MED-001", 30, "Caja", "Farmacéutica del Caribe", name, "Consumo mensual", "Enero" },
                new object[] { "OC-MED-002", 10, "", "", name, "Consumo mensual", "Enero" },
                new object[] { "NO-EXISTE", 1, "", "", name, "", "" });
            Assert.Equal(HttpStatusCode.OK, (await Upload(client, "Upload", file)).StatusCode);
            // The load finishes after the response, so the test waits for the order to appear. The
            // contract is not in the file, and the test expects Contract1 to be found from the
            // products.
            Assert.True(await Eventually(() => _fixture.Store.All<PurchaseOrder<Guid>>().Any(o => o.PurchaseOrderName == name)));
            var order = _fixture.Store.All<PurchaseOrder<Guid>>().Single(o => o.PurchaseOrderName == name);
            try
            {
                Assert.Equal(("Consumo mensual", Contract1), (order.PurchaseOrderReason.PurchaseOrderReasonName, order.Contract.ContractID));
                Assert.Equal(new[] { 10, 30 }, Lines(order.PurchaseOrderID).Select(l => l.PurchaseOrderProductQuantity).OrderBy(q => q));
                Assert.Contains(await Events(), e => e.Contains("NO-EXISTE") && e.Contains("tester@milefen.local"));
            }
            finally
            {
                Remove(order.PurchaseOrderID);
            }
        }

        /// <summary>
        /// A header-only .xlsx has no data rows. The same bytes sent with a .csv name are refused
        /// for their format, so the check uses the file name and not the contents.
        /// </summary>
        [Theory]
        [InlineData(false, "Error: El archivo no contiene filas")]
        [InlineData(true, "Error: El archivo no contiene un formato correcto")]
        public async Task LoadErrorsAreListed(bool wrongExtension, string message)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var content = new MultipartFormDataContent { { new ByteArrayContent(Workbook(new object[] { "SKU Producto", "Cantidad" })), "files", wrongExtension ? "ordenes.csv" : "ordenes.xlsx" } };
            var response = await client.PostAsync(Po + "Upload", content);
            Assert.Equal((HttpStatusCode)505, response.StatusCode);
            Assert.Equal(message, await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public async Task ProductFileIsCheckedAgainstTheChosenContract()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            Assert.Contains("id=\"po-new\"", await _fixture.Page(client, Po + "Create"));
            var loadExcel = await _fixture.Page(client, Po + "_LoadExcel?Excel=true");
            Assert.Contains("UpLoadFileProduct", loadExcel);
            Assert.Contains("ReadPurchaseOrderProduct", loadExcel);
            Assert.Contains("po-filter-text", await _fixture.Page(client, Po + "Filter?isExcel=true"));
            // The grid's result is not read. The call sets the contract and supplier that the file
            // below is checked against.
            await Grid(client, "GetListProductByContract", new() { { "SupplierID", Supplier1.ToString() }, { "ContractID", Contract1.ToString() } });

            // The file's price column holds 120, but the expected totals show the price is taken
            // from the server. 602.5 is 5 × 120.5 and not 5 × 120, and 1470 is 7 × 210.
            object[] Row(string sku, int quantity) => new object[] { sku, "Producto", 120, 1000, quantity, "", "CON-1201" };
            var header = new object[] { "SKU", "Nombre", "Precio", "Disponible", "Cantidad", "Comentario", "Contrato" };
            var good = JObject.Parse(await (await Upload(client, "UpLoadFileProduct", Workbook(header, Row("OC-MED-001", 5), Row("OC-MED-002", 7)))).Content.ReadAsStringAsync());
            Assert.True((bool)good["Result"]);
            var lines = (await Grid(client, "ReadPurchaseOrderProduct", new()))["Data"];
            Assert.Equal(new[] { 602.5m, 1470m }, lines.Select(l => (decimal)l["TotalPrice"]).OrderBy(p => p));
            var name = "Desde Excel " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var fields = new Dictionary<string, string> { { "ContractID", Contract1.ToString() }, { "Domain.PurchaseOrderName", name } };
            // Rebuilds a Save form from the lines loaded from the file, indexing them 0, 1, … in
            // the order the grid returned them.
            foreach (var (line, i) in lines.Select((l, i) => (l, i)))
            {
                fields[$"ListPurchaseOrderProduct[{i}].Product.ProductID"] = (string)line["Product"]["ProductID"];
                fields[$"ListPurchaseOrderProduct[{i}].PurchaseOrderProductQuantity"] = (string)line["PurchaseOrderProductQuantity"];
            }
            Assert.Equal("\"OK\"", await (await Post(client, "Save", fields)).Content.ReadAsStringAsync());
            var order = _fixture.Store.All<PurchaseOrder<Guid>>().Single(o => o.PurchaseOrderName == name);
            var quantities = Lines(order.PurchaseOrderID).Select(l => l.PurchaseOrderProductQuantity).OrderBy(q => q).ToList();
            // Removes the order before asserting, so the order is deleted even when the assertion
            // fails, since there is no finally block here.
            Remove(order.PurchaseOrderID);
            Assert.Equal(new[] { 5, 7 }, quantities);
            // A file that mixes an SKU the test expects to be outside the contract with an
            // over-quantity row must be refused as a whole, with Result false and a structure
            // message.
            var bad = JObject.Parse(await (await Upload(client, "UpLoadFileProduct", Workbook(header, Row("OC-INS-001", 5), Row("OC-MED-001", 5), Row("OC-MED-002", 501)))).Content.ReadAsStringAsync());
            Assert.False((bool)bad["Result"]);
            Assert.StartsWith("Error en la estructura de archivo", (string)bad["Message"]);

            Assert.Equal("\"OK\"", await (await client.GetAsync(Po + "LoadTemplateProducts")).Content.ReadAsStringAsync());
            Assert.Equal("\"ok\"", await (await client.GetAsync(Po + "GetFormatPurchaseOrderFile")).Content.ReadAsStringAsync());
            // Both template actions answer at once and report their work later through events, so
            // each message is polled for.
            Assert.True(await Eventually(async () => (await Events()).Any(e => e.Contains("Plantilla con 2 productos del contrato CON-1201"))));
            Assert.True(await Eventually(async () => (await Events()).Any(e => e.StartsWith("Plantilla de creación masiva"))));

            // CON-0901's products come, as CON-1201's, from offers with their price.
            await Grid(client, "GetListProductByContract", new() { { "SupplierID", "00090008-0000-4000-8000-000000000001" }, { "ContractID", "0009000c-0000-4000-8000-000000000001" } });
            Assert.True((bool)JObject.Parse(await (await Upload(client, "UpLoadFileProduct", Workbook(header, Row("ONC-100", 2), Row("ONC-200", 3)))).Content.ReadAsStringAsync())["Result"]);
            Assert.Equal(new[] { 295500m, 370000m }, (await Grid(client, "ReadPurchaseOrderProduct", new()))["Data"].Select(l => (decimal)l["TotalPrice"]).OrderBy(p => p));
        }

        /// <summary>
        /// Rejecting removes the line only when a justification is given and the order is Created.
        /// An empty justification, or a cancelled order, gets 505 and keeps the line. The order
        /// name's ¬ is expected to appear as / in the logged message.
        /// </summary>
        [Theory]
        [InlineData("Created", "Mal estado", HttpStatusCode.OK)]
        [InlineData("Created", "", (HttpStatusCode)505)]
        [InlineData("Cancelled", "Mal estado", (HttpStatusCode)505)]
        public async Task OrderProductIsRejected(string status, string justification, HttpStatusCode expected)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            var id = NewOrder(status == "Created" ? Created : Cancelled, "OC-R" + Guid.NewGuid().ToString("N").Substring(0, 6));
            try
            {
                Assert.Contains($"data-extra=\"PurchaseOrderID={id}\"", await _fixture.Page(client, Po + "CreateLine?Id=" + id));
                // The line grid must show the 10 units that NewOrder stored, which confirms that
                // the line belongs to this order before it is rejected.
                Assert.Equal(10, (int)(await Grid(client, "ListByParentIdGrid", new() { { "PurchaseOrderID", id.ToString() } }))["Data"].Single()["PurchaseOrderProductQuantity"]);
                var response = await Post(client, "RejectPurchaseOrderProduct", new()
                {
                    { "Justification", justification }, { "ProductID", Lines(id).Single().PurchaseOrderProductID.ToString() }, { "Id", id.ToString() },
                    { "SupplierId", Supplier1.ToString() }, { "PurchaseOrderName", "Pedido¬2027" }
                });
                Assert.Equal(expected, response.StatusCode);
                Assert.Equal(expected == HttpStatusCode.OK ? 0 : 1, Lines(id).Count);
                if (expected == HttpStatusCode.OK) Assert.Contains(await Events(), e => e.Contains("rechazado en la orden Pedido/2027 por Admin: Mal estado"));
            }
            finally
            {
                Remove(id);
            }
        }
    }
}
