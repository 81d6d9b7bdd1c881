/*
 * Exercises the contract screens and their JSON actions as the admin client, against seed rows
 * whose keys G rebuilds from a table number and a row number. Tests that change data read the
 * affected rows first and put them back in finally blocks. Restore deletes a row and re-adds the
 * saved object, RemoveContracts deletes a contract's products and blocks before the contract
 * itself, and the auto-code setting and join rows are reset in the same way. Grid posts the paging
 * form plus extra key=value pairs and returns the raw JSON text, which most assertions search as a
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.Feature;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// Contracts (ContractSystemController) over the seed rows: bidding LIC-0011 with
    /// contracts CON-0011 (Droguería Andina, gasas) and CON-0012 (vendas), bidding LIC-0012 awarded
    /// to two suppliers with no contract yet.
    /// </summary>
    [Collection("web")]
    public class ContractTests
    {
        /// <summary>
        /// These are built by G; for example, Bidding1 is G(8, 1), the same GUID text the
        /// InlineData URLs below spell out.
        /// </summary>
        private static readonly Guid Bidding1 = G(8, 1), Bidding2 = G(8, 2);
        private static readonly Guid Contract1 = G(15, 1), Contract2 = G(15, 2);
        private static readonly Guid Product1 = G(3, 1), Supplier1 = G(1, 1), Supplier3 = G(1, 3);
        private static readonly Guid ContractProduct1 = G(16, 1), LockReason = G(18, 1);
        /// <summary>
        /// The three contract status IDs are fixed literals and are not built by G.
        /// </summary>
        private static readonly Guid Registered = Guid.Parse("00000011-0000-4000-8000-000000000001");
        private static readonly Guid Agreed = Guid.Parse("00000011-0000-4000-8000-000000000002");
        private static readonly Guid Cancelled = Guid.Parse("00000011-0000-4000-8000-000000000003");

        private readonly WebAppFixture _fixture;
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own admin client
        /// from the fixture.
        /// </summary>
        private readonly HttpClient _admin;

        public ContractTests(WebAppFixture fixture)
        {
            _fixture = fixture;
            _admin = fixture.ClientFor("DALTETECAdmin");
        }

        /// <summary>
        /// The table number is zero-padded to four digits and the row number to twelve. For
        /// example, G(15, 1) gives 00110015-0000-4000-8000-000000000001, which is Contract1.
        /// </summary>
        private static Guid G(int table, int row) => Guid.Parse($"0011{table:D4}-0000-4000-8000-{row:D12}");

        /// <summary>
        /// Posts the pairs url-encoded. Dotted and indexed names such as Domain.ContractName or
        /// ListContracts[0].ContractID address nested and list members of the bound model.
        /// </summary>
        private Task<HttpResponseMessage> Form(string url, params (string, string)[] fields)
        {
            return _admin.PostAsync(url, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2))));
        }

        /// <summary>
        /// The paging fields always go first. The extra text is split at '&amp;' into pairs and
        /// each pair at '=', so each pair must hold exactly one '='. An empty extra adds nothing,
        /// as in the Grid call that puts the contract ID in the URL path instead.
        /// </summary>
        private async Task<string> Grid(string url, string extra, string sort = "", string filter = "")
        {
            var fields = new List<(string, string)> { ("page", "1"), ("pageSize", "10"), ("sort", sort), ("filter", filter) };
            fields.AddRange(extra.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => (p.Split('=')[0], p.Split('=')[1])));
            var response = await Form(url, fields.ToArray());
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Puts a row back as it was (an update would keep the members it left null).
        /// </summary>
        private void Restore<T>(T row)
        {
            // The row's key is taken from the row object itself, so the saved copy replaces
            // whatever the test left in the store under that key.
            _fixture.Store.Delete<T>(Galsavel.Milefen.Backend.Store.Key(row));
            _fixture.Store.Add(row);
        }

        /// <summary>
        /// The IDs are copied into a list before the loop so that a lazy query over the store is
        /// not re-evaluated while rows are being deleted.
        /// </summary>
        private void RemoveContracts(IEnumerable<Guid> ids)
        {
            foreach (var id in ids.ToList())
            {
                // Products and blocks are deleted before their contract so no remaining row points
                // at a removed contract. Rows with no contract are skipped by the null-conditional
                // match.
                foreach (var product in _fixture.Store.All<ContractProduct<Guid>>().Where(p => p.Contract?.ContractID == id)) _fixture.Store.Delete<ContractProduct<Guid>>(product.ContractProductID);
                foreach (var block in _fixture.Store.All<ContractBlock<Guid>>().Where(b => b.Contract?.ContractID == id)) _fixture.Store.Delete<ContractBlock<Guid>>(block.ContractBlockID);
                _fixture.Store.Delete<Contract<Guid>>(id);
            }
        }

        [Theory]
        [InlineData("DALTETECAdmin", true)]
        [InlineData("DALTETECUser", false)]
        public async Task LandingShowsTheNewContractButtonAsThePermissionsSay(string role, bool visible)
        {
            var html = await _fixture.Page(_fixture.ClientFor(role), "/ContractSystem/Index");

            Assert.Contains("<h1>Contratos</h1>", html);
            // The landing grid opens on Registered contracts, passing that status ID through
            // data-extra.
            Assert.Contains($"data-extra=\"contractStatusId={Registered}\"", html);
            // Only the admin role is expected to get the new-contract button.
            Assert.Equal(visible, html.Contains("id=\"NuevoContrato\""));
            Assert.Contains("<a href=\"/ContractSystem/Index\">Contratos</a>", html);
        }

        [Fact]
        public async Task ListFiltersAndSortsTheContractsOfAStatus()
        {
            // The filter keeps names containing 'curación - ', and sorting codes descending puts
            // CON-0012 before CON-0011 in the text.
            var json = await Grid("/ContractSystem/JsonList_", $"contractStatusId={Registered}", "ContractCode-desc", "ContractName~contains~'curación - '");

            Assert.Contains("\"Total\":2", json);
            Assert.True(json.IndexOf("CON-0012") < json.IndexOf("CON-0011"));
            Assert.DoesNotContain("CON-0001", await Grid("/ContractSystem/JsonList_", $"contractStatusId={Registered}"));
            // Passing the empty GUID as the status brings in CON-0001, which the Registered filter
            // leaves out.
            Assert.Contains("CON-0001", await Grid("/ContractSystem/JsonList_", $"contractStatusId={Guid.Empty}"));
        }

        [Fact]
        public async Task DetailOffersTheJoinOnlyForAnAgreedContract()
        {
            var html = await _fixture.Page(_admin, $"/ContractSystem/EditFormContract?Id={Contract1}");
            Assert.Contains("<dd id=\"ContractCode\">CON-0011</dd>", html);
            Assert.Contains("id=\"CancelarContrato\"", html);
            Assert.DoesNotContain("id=\"UnirContratos\"", html);

            // Only the status of Contract1 is switched, to Agreed, and the finally block sets it
            // back to Registered.
            var contract = _fixture.Store.Get<Contract<Guid>>(Contract1);
            contract.ContractStatus = new ContractStatus<Guid> { ContractStatusID = Agreed };
            _fixture.Store.Update(contract);
            try
            {
                html = await _fixture.Page(_admin, $"/ContractSystem/EditFormContract?Id={Contract1}");
                Assert.Contains("id=\"UnirContratos\"", html);
            }
            finally
            {
                contract.ContractStatus = new ContractStatus<Guid> { ContractStatusID = Registered };
                _fixture.Store.Update(contract);
            }
        }

        /// <summary>
        /// Each row gives an action, its extra pairs, text that must appear and text that must not.
        /// Every itemId is Contract1, and the participants list must leave out the contract it is
        /// asked about.
        /// </summary>
        [Theory]
        [InlineData("/ContractSystem/JsonListProduct_", "itemId=00110015-0000-4000-8000-000000000001", "Gasa estéril", "Venda")]
        [InlineData("/ContractSystem/JsonListCustomer_", "itemId=00110015-0000-4000-8000-000000000001", "Hospital San Rafael", "Equipo médico")]
        [InlineData("/ContractSystem/JsonListCategory_", "itemId=00110015-0000-4000-8000-000000000001", "Material de curación", "Equipo médico")]
        [InlineData("/ContractSystem/JsonListParticipants_", "BiddingID=00110008-0000-4000-8000-000000000001&ContractID=00110015-0000-4000-8000-000000000001", "CON-0012", "CON-0011")]
        [InlineData("/ContractSystem/JsonListBiddingOfferSupplier_", "BiddingID=00110008-0000-4000-8000-000000000001&ProductID=00110003-0000-4000-8000-000000000001", "Droguería Andina", "Distribuciones")]
        [InlineData("/ContractSystem/JsonListBiddingAward_", "BiddingID=00110008-0000-4000-8000-000000000002", "Distribuciones Quirúrgicas", "Suministros")]
        public async Task TabGridsListTheRowsOfTheContract(string url, string extra, string shown, string absent)
        {
            var json = await Grid(url, extra);

            Assert.Contains(shown, json);
            Assert.DoesNotContain(absent, json);
        }

        /// <summary>
        /// With autoCode "1" and a null code, the posted codes are AUTO0 and AUTO1, yet the saved
        /// codes must start with CON-, so the server assigns them. With "0", the posted codes
        /// CT-770 and CT-771 must be kept.
        /// </summary>
        [Theory]
        [InlineData("1", null)]
        [InlineData("0", "CT-77")]
        public async Task ContractsAreRegisteredOnePerAwardedSupplier(string autoCode, string code)
        {
            // Single fails the test unless exactly one row has this key. Its value is kept so the
            // finally block can restore it.
            var setting = _fixture.Store.All<FeatureConfigurationCompany<Guid>>().Single(f => f.Key == "ConsecutivoAutomaticoContrato");
            var value = setting.FeatureConfigurationCompanyValue;
            setting.FeatureConfigurationCompanyValue = autoCode;
            _fixture.Store.Update(setting);
            try
            {
                var html = await _fixture.Page(_admin, $"/ContractSystem/FromAdd?Id={Bidding2}");
                Assert.Contains("Registrar contratos de la licitación LIC-0012 Equipo médico 2027", html);
                // The AutoCode element must appear only when the setting is "1".
                Assert.Equal(autoCode == "1", html.Contains("id=\"AutoCode\""));

                // The body holds one contract per awarded supplier. The index i makes both code
                // and name distinct, for example "Tensiómetros 0" for Supplier1.
                var body = "{\"BiddingID\":\"" + Bidding2 + "\",\"ListContracts\":[" +
                    string.Join(",", new[] { Supplier1, Supplier3 }.Select((s, i) => "{\"ContractCode\":\"" + (code ?? "AUTO") + i + "\",\"ContractName\":\"Tensiómetros " + i +
                        "\",\"ContractStartDate\":\"2027-01-01\",\"ContractEndDate\":\"2027-12-31\",\"AutomaticContractAgree\":true,\"Supplier\":{\"SupplierID\":\"" + s + "\"}}")) + "]}";
                var response = await _admin.PostAsync("/ContractSystem/SaveContract", new StringContent(body, Encoding.UTF8, "application/json"));
                // The created contracts are collected right after the post, before any assertion,
                // so the finally block removes whatever was saved even if a status check fails.
                var created = _fixture.Store.All<Contract<Guid>>().Where(c => c.Bidding?.BiddingID == Bidding2).ToList();
                try
                {
                    Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                    Assert.Equal(new[] { "Tensiómetros 0", "Tensiómetros 1" }, created.Select(c => c.ContractName).OrderBy(n => n));
                    Assert.Equal(new[] { Supplier1, Supplier3 }.OrderBy(s => s), created.Select(c => c.Supplier.SupplierID).OrderBy(s => s));
                    // Every contract was posted with AutomaticContractAgree set to true, and each
                    // must be saved as Agreed rather than Registered.
                    Assert.All(created, c => Assert.Equal(Agreed, c.ContractStatus.ContractStatusID));
                    Assert.Equal(2, created.Select(c => c.ContractCode).Distinct().Count());
                    Assert.All(created, c => Assert.StartsWith(code ?? "CON-", c.ContractCode));
                    // Each contract must get the awarded product EM-001, carrying the price of its
                    // own supplier's offer, 145000 and 152000.
                    var products = _fixture.Store.All<ContractProduct<Guid>>().Where(p => created.Any(c => c.ContractID == p.Contract.ContractID)).ToList();
                    Assert.Equal(2, products.Count(p => p.Product.ProductSKU == "EM-001"));
                    Assert.Equal(new[] { 145000m, 152000m }, products.Select(p => p.BiddingOfferSupplier.ProductSupplierProduct.Price).OrderBy(p => p));
                    // The LIC-0012 award grid must not show the registered contracts' name text.
                    Assert.DoesNotContain("Tensiómetro", await Grid("/ContractSystem/JsonListBiddingAward_", $"BiddingID={Bidding2}"));
                }
                finally
                {
                    RemoveContracts(created.Select(c => c.ContractID));
                }
            }
            finally
            {
                setting.FeatureConfigurationCompanyValue = value;
                _fixture.Store.Update(setting);
            }
        }

        [Fact]
        public async Task RegisteringWithoutANameIsRefused()
        {
            // The contract lacks ContractName, so the save must be refused and no contract may
            // exist for Bidding2.
            var body = "{\"BiddingID\":\"" + Bidding2 + "\",\"ListContracts\":[{\"ContractCode\":\"X\",\"ContractStartDate\":\"2027-01-01\",\"ContractEndDate\":\"2027-12-31\",\"Supplier\":{\"SupplierID\":\"" + Supplier1 + "\"}}]}";

            var response = await _admin.PostAsync("/ContractSystem/SaveContract", new StringContent(body, Encoding.UTF8, "application/json"));

            Assert.Equal((HttpStatusCode)505, response.StatusCode);
            Assert.Equal("Los campos son obligatorios", await response.Content.ReadAsStringAsync());
            Assert.DoesNotContain(_fixture.Store.All<Contract<Guid>>(), c => c.Bidding?.BiddingID == Bidding2);
        }

        [Fact]
        public async Task ExtraContractForALockedProductGoesToAnotherSupplierAndIsLiftedOnUnlock()
        {
            // The product and offer are read before any change so the finally block can put both
            // back.
            var product = _fixture.Store.Get<ContractProduct<Guid>>(ContractProduct1);
            var offer = _fixture.Store.All<BiddinOfferSupplier<Guid>>().Single(o => o.BiddingSupplier?.Supplier?.SupplierID == Supplier3 && o.BiddingProduct?.Product?.ProductID == Product1);
            // The extra-contract view lists other suppliers with their quantity in brackets. It
            // must not offer Droguería Andina, which holds the parent contract.
            var html = await _fixture.Page(_admin, $"/ContractSystem/GetView?BiddingID={Bidding1}&ProductID={Product1}&ContractID={Contract1}");
            Assert.Contains("Contrato adicional para Gasa estéril 10x10", html);
            Assert.Contains($"<option value=\"{Supplier3}\">Distribuciones Quirúrgicas (450)</option>", html);
            Assert.DoesNotContain("Droguería Andina", html);

            // The ID stays empty until the new contract is found, so the finally block removes
            // contracts only when one was created.
            Guid extra = Guid.Empty;
            try
            {
                // ReasonID is a random GUID. The comment is expected to be appended to
                // ContractComments after a fixed label.
                var response = await Form("/ContractSystem/Create", ("ContractID", Contract1.ToString()), ("BiddingID", Bidding1.ToString()), ("ProductID", Product1.ToString()),
                    ("SupplierID", Supplier3.ToString()), ("ReasonID", Guid.NewGuid().ToString()), ("Domain.ContractName", "Gasas adicionales"), ("Domain.GenerateContractReasonComment", "Retraso"));
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                var contract = _fixture.Store.All<Contract<Guid>>().Single(c => c.ContractName == "Gasas adicionales");
                extra = contract.ContractID;
                Assert.Equal(Supplier3, contract.Supplier.SupplierID);
                Assert.Equal(Registered, contract.ContractStatus.ContractStatusID);
                Assert.EndsWith("Comentario de generación adicional: Retraso", contract.ContractComments);
                Assert.Single(_fixture.Store.All<ContractProduct<Guid>>(), p => p.Contract.ContractID == extra && p.Product.ProductID == Product1);
                // The new contract gets exactly one block row, set to blocked, with Contract1 as
                // its parent.
                var block = _fixture.Store.All<ContractBlock<Guid>>().Single(b => b.Contract.ContractID == extra);
                Assert.True(block.Block);
                Assert.Equal(Contract1, block.ContractParent.ContractID);
                // The offer is read again because Create is expected to mark it as an extra award
                // for Supplier3.
                var awarded = _fixture.Store.Get<BiddinOfferSupplier<Guid>>(offer.BiddinOfferSupplierID);
                Assert.True(awarded.AwardedOption.AwardedOptionExtra);
                Assert.Equal(Supplier3, awarded.BiddingSupplier.Supplier.SupplierID);

                // Unlocking the parent's product lifts the block and cancels the extra contract.
                response = await Form("/ContractSystem/UpdateManual", ("Domain.ContractProductID", ContractProduct1.ToString()), ("Domain.ContractProductLock", "false"), ("ContractProductLockReasonID", Guid.Empty.ToString()));
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.False(_fixture.Store.Get<ContractBlock<Guid>>(block.ContractBlockID).Block);
                Assert.Equal(Cancelled, _fixture.Store.Get<Contract<Guid>>(extra).ContractStatus.ContractStatusID);
            }
            finally
            {
                if (extra != Guid.Empty) RemoveContracts(new[] { extra });
                // Create and the unlock changed the offer and the product row, so both are put
                // back from the copies read at the start.
                Restore(offer);
                Restore(product);
            }
        }

        [Fact]
        public async Task ProductIsLockedWithAReasonAndShowsItsOffers()
        {
            // The product row is saved before locking and restored in the finally block.
            var product = _fixture.Store.Get<ContractProduct<Guid>>(ContractProduct1);
            try
            {
                var html = await _fixture.Page(_admin, $"/ContractSystem/ProductItem?Id={ContractProduct1}");
                Assert.Contains("<dd id=\"ProductName\">MC-001 Gasa estéril 10x10</dd>", html);
                Assert.Contains("Incumplimiento de entrega</option>", html);

                // The lock takes the reason by ID (LockReason, G(18, 1)) and a free-text comment;
                // the stored row must carry the reason's name.
                var response = await Form("/ContractSystem/UpdateManual", ("Domain.ContractProductID", ContractProduct1.ToString()), ("Domain.ContractProductLock", "true"),
                    ("ContractProductLockReasonID", LockReason.ToString()), ("Domain.ContractProductLockComment", "Entrega tardía"));
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                var locked = _fixture.Store.Get<ContractProduct<Guid>>(ContractProduct1);
                Assert.True(locked.ContractProductLock);
                Assert.Equal("Incumplimiento de entrega", locked.ContractProductLockReason.ContractProductLockReasonName);
                Assert.Equal("Entrega tardía", locked.ContractProductLockComment);
                // Once the product is locked, its item page offers the extra-contract action.
                Assert.Contains("id=\"ContratoAdicional\"", await _fixture.Page(_admin, $"/ContractSystem/ProductItem?Id={ContractProduct1}"));

                // These three modals only have to open and show one marker each, built from the
                // same seed keys.
                Assert.Contains("id=\"LockConcurrence\"", await _fixture.Page(_admin, $"/ContractSystem/ModalOffer?ProductID={Product1}&BiddingID={Bidding1}&Lock=true"));
                Assert.Contains("<dd id=\"ContractProductQuantity\">500</dd>", await _fixture.Page(_admin, $"/ContractSystem/ModalContractProducto?SupplierID={Supplier1}&ContractID={Contract1}&ProductID={Product1}"));
                Assert.Contains($"<span id=\"ContractID\">{Contract1}</span>", await _fixture.Page(_admin, $"/ContractSystem/ModalContractAdjuntar?Id={Contract1}"));
            }
            finally
            {
                Restore(product);
            }
        }

        [Fact]
        public async Task ContractIsCancelledAndClosedButNotWithAnInvalidForm()
        {
            // The contract row is saved so Restore can undo both the cancellation and the changed
            // end date.
            var contract = _fixture.Store.Get<Contract<Guid>>(Contract2);
            try
            {
                var response = await Form("/ContractSystem/RequestCancelationContract", ("Domain.ContractID", Contract2.ToString()), ("Domain.ContractStatusReason", "Proveedor liquidado"));
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                var saved = _fixture.Store.Get<Contract<Guid>>(Contract2);
                Assert.Equal(Cancelled, saved.ContractStatus.ContractStatusID);
                Assert.Equal("Proveedor liquidado", saved.ContractStatusReason);

                // A 60-character code makes the form invalid, so the close is refused with 400 and
                // the end date stays at its seeded 31 December 2027.
                response = await Form("/ContractSystem/ModalContractClose", ("Domain.ContractID", Contract2.ToString()), ("Domain.ContractEndDate", "2027-06-30"), ("Domain.ContractCode", new string('X', 60)));
                Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
                Assert.Equal(new DateTime(2027, 12, 31), _fixture.Store.Get<Contract<Guid>>(Contract2).ContractEndDate);

                // The same close without the code is accepted and moves the end date to 30 June
                // 2027.
                response = await Form("/ContractSystem/ModalContractClose", ("Domain.ContractID", Contract2.ToString()), ("Domain.ContractEndDate", "2027-06-30"));
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Equal(new DateTime(2027, 6, 30), _fixture.Store.Get<Contract<Guid>>(Contract2).ContractEndDate);
            }
            finally
            {
                Restore(contract);
            }
        }

        [Fact]
        public async Task ContractsAreJoinedOnceAndTheJoinIsUndone()
        {
            try
            {
                // One indexed list entry joins Contract2 to Contract1, and the same pairs are
                // posted twice.
                var join = new[] { ("ContractID", Contract1.ToString()), ("ListContracts[0].ContractID", Contract2.ToString()), ("ListContracts[0].ContractName", "CON-0012") };
                var response = await Form("/ContractSystem/JoinContracts", join);
                // Success here is the JSON string "ok" in lower case, quotes included.
                Assert.Equal("\"ok\"", await response.Content.ReadAsStringAsync());
                // The participants grid with the contract ID in its path lists joined contracts.
                // The bidding-filtered one no longer offers the joined CON-0012.
                Assert.Contains("CON-0012", await Grid($"/ContractSystem/JsonListParticipants_/{Contract1}", ""));
                Assert.DoesNotContain("CON-0012", await Grid("/ContractSystem/JsonListParticipants_", $"BiddingID={Bidding1}&ContractID={Contract1}"));
                Assert.Contains("id=\"ContratosUnidos\"", await _fixture.Page(_admin, $"/ContractSystem/EditFormContract?Id={Contract1}"));

                // Joining the same pair again must be refused with 505 and a message saying the
                // contract is already joined.
                response = await Form("/ContractSystem/JoinContracts", join);
                Assert.Equal((HttpStatusCode)505, response.StatusCode);
                Assert.Contains("ya está unido", await response.Content.ReadAsStringAsync());

                // Single fails unless exactly one join row has Contract1 as its principal; its ID
                // is needed to undo the join.
                var row = _fixture.Store.All<JoinContract<Guid>>().Single(j => j.Contract_Principal.ContractID == Contract1);
                // Posting the join row back through ListOptions to Save undoes the join, leaving
                // no join row for Contract1.
                response = await Form("/ContractSystem/Save", ("ContractID", Contract1.ToString()), ("ListOptions[0].JoinContractID", row.JoinContractID.ToString()),
                    ("ListOptions[0].Contract_Join.ContractID", Contract2.ToString()), ("ListOptions[0].Contract_Join.ContractName", "CON-0012"));
                Assert.Equal("\"ok\"", await response.Content.ReadAsStringAsync());
                Assert.DoesNotContain(_fixture.Store.All<JoinContract<Guid>>(), j => j.Contract_Principal?.ContractID == Contract1);
            }
            finally
            {
                // Any join row left by a failed assertion is removed so later tests see Contract1
                // unjoined.
                foreach (var row in _fixture.Store.All<JoinContract<Guid>>().Where(j => j.Contract_Principal?.ContractID == Contract1)) _fixture.Store.Delete<JoinContract<Guid>>(row.JoinContractID);
            }
        }

        /// <summary>
        /// Each page must open and contain one marker. The IDs are Contract1 and Bidding1 spelled
        /// out, and ModalCreate takes the Registered status ID.
        /// </summary>
        [Theory]
        [InlineData("/ContractSystem/GetPV?Id=00110015-0000-4000-8000-000000000001", "<dd id=\"ContractName\">Material de curación - Droguería Andina</dd>")]
        [InlineData("/ContractSystem/Edit?Id=00110015-0000-4000-8000-000000000001", "Cambiar producto")]
        [InlineData("/ContractSystem/GetFormPartialByDataSource?Id=00110015-0000-4000-8000-000000000001", "data-load=\"/ContractSystem/EditFormContract?Id=00110015-0000-4000-8000-000000000001\"")]
        [InlineData("/ContractSystem/AddPartials?Id=00110015-0000-4000-8000-000000000001", "itemId=00110015-0000-4000-8000-000000000001")]
        [InlineData("/ContractSystem/ModalCreate?Id=00000011-0000-4000-8000-000000000001", "/BiddingSystem/_ReadBiddingIndex")]
        [InlineData("/ContractSystem/ModalJoin?BiddingID=00110008-0000-4000-8000-000000000001&ContractID=00110015-0000-4000-8000-000000000001&IsJoin=true", "/ContractSystem/JoinContracts")]
        [InlineData("/ContractSystem/JoinForm?BiddingID=00110008-0000-4000-8000-000000000001&ContractID=00110015-0000-4000-8000-000000000001&IsJoin=false", "/ContractSystem/JsonListParticipants_/00110015-0000-4000-8000-000000000001")]
        public async Task HeaderAndFormsOpenForTheContract(string url, string expected)
        {
            Assert.Contains(expected, await _fixture.Page(_admin, url));
        }
    }
}
