/*
 * Checks record locks and the support pages through the shared web fixture, using the Grid helper
 * imported from CustomerTests. The lock tests read a document's locks through the Concurrence
 * grid. They also add a lock straight into the store, release it over HTTP by either Unlock or
 * DeleteConcurrence, and expect the row to be gone and a second delete to be refused with status
 * 505. The support tests open the help pages as the user role and post message text to SendEmail,
 * then read the backend's CommonFunctionsService outbox to see whether a mail was queued.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Galsavel.Milefen.Backend.Services;
using Galsavel.Milefen.Core.Domain.Concurrence;
using Galsavel.Milefen.UI.Services.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static Galsavel.Milefen.Tests.CustomerTests;

namespace Galsavel.Milefen.Tests
{
    /// <summary>
    /// Record locks (holder names from the directory) and the support pages and e-mail.
    /// </summary>
    [Collection("web")]
    public class ConcurrenceSupportTests
    {
        private readonly WebAppFixture _fixture;

        public ConcurrenceSupportTests(WebAppFixture fixture)
        {
            _fixture = fixture;
        }

        [Fact]
        public async Task LocksOfADocumentShowTheirHoldersByName()
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            Assert.Contains("Código", await _fixture.Page(client, "/Concurrence/ConcurrenceIndex"));
            Assert.Contains("Code=LIC-0001", await _fixture.Page(client, "/Concurrence/GridConcurrence?Id=LIC-0001"));

            // Sorting by lock date ascending fixes the order of the two locks, and each one is
            // turned into "detail:holder name" for comparison.
            var locks = await Grid(client, "/Concurrence/ReadConcurrence", ("Code", "LIC-0001"), ("sort", "ConcurrenceDate-asc"));
            Assert.Equal(2, (int)locks["Total"]);
            Assert.Equal(new[] { "Acetaminofén 500 mg:Andrea Gómez Ruiz", "Ibuprofeno 400 mg:Laura Martínez" },
                locks["Data"].Select(l => (string)l["DocumentDetail"] + ":" + (string)l["ConcurrenceUser"]["ConcurrenceUserName"]));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task LockIsReleased(bool unlock)
        {
            var client = _fixture.ClientFor("DALTETECAdmin");
            // The lock is written straight into the store, held by TestAuthHandler.UserId, for a
            // document code that has no locks in the grid afterwards.
            var added = _fixture.Store.Add(new Concurrence<Guid>
            {
                DocumentMaster = "LIC-0003",
                DocumentDetail = "Centrífuga",
                ConcurrenceLock = true,
                ConcurrenceUser = new ConcurrenceUser<Guid> { ConcurrenceUserID = TestAuthHandler.UserId }
            });

            // Unlock takes the lock ID as a JSON string body, while DeleteConcurrence takes it in
            // the query string; both paths must end with the store row gone.
            var response = unlock
                ? await client.PostAsync("/Concurrence/Unlock", new StringContent("\"" + added.ConcurrenceID + "\"", Encoding.UTF8, "application/json"))
                : await client.PostAsync("/Concurrence/DeleteConcurrence?Id=" + added.ConcurrenceID, null);

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Null(_fixture.Store.Get<Concurrence<Guid>>(added.ConcurrenceID));
            Assert.Equal(0, (int)(await Grid(client, "/Concurrence/ReadConcurrence", ("Code", "LIC-0003")))["Total"]);

            // The row no longer exists, so a second delete with the same ID is expected to be
            // refused with 505.
            response = await client.PostAsync("/Concurrence/DeleteConcurrence?Id=" + added.ConcurrenceID, null);
            Assert.Equal(505, (int)response.StatusCode);
        }

        [Theory]
        [InlineData("/Support/BotFAQ", "/Support/BOT")]
        [InlineData("/Support/FAQ", "Preguntas frecuentes")]
        [InlineData("/Support/BOT", "Hola, Tester Milefen")]
        [InlineData("/Support/SupportEmail", "la respuesta llegará a tester@milefen.local")]
        public async Task HelpPagesOpen(string url, string text)
        {
            Assert.Contains(text, await _fixture.Page(_fixture.ClientFor("DALTETECUser"), url));
        }

        [Fact]
        public async Task SupportEmailReachesTheOutboxAndAnEmptyOneIsRefused()
        {
            var client = _fixture.ClientFor("DALTETECUser");
            // The cast to the concrete service exposes its Outbox. It succeeds only while the
            // backend's container resolves ICommonFunctionsService to CommonFunctionsService.
            var outbox = ((CommonFunctionsService)_fixture.Backend.Services.GetRequiredService<ICommonFunctionsService>()).Outbox;
            // The count is taken before posting so the test can show that the refused empty
            // message queued no mail.
            var count = outbox.Count;

            var response = await client.PostAsync("/Support/SendEmail", new StringContent("\"\"", Encoding.UTF8, "application/json"));
            Assert.Equal(505, (int)response.StatusCode);
            Assert.Equal("Se requiere mensaje.", await response.Content.ReadAsStringAsync());
            Assert.Equal(count, outbox.Count);

            response = await client.PostAsync("/Support/SendEmail", new StringContent("\"No veo el menú de clientes\"", Encoding.UTF8, "application/json"));
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Last is the newest mail. Its sender must be the signed-in tester's address, the same
            // one the SupportEmail page names.
            var mail = outbox.Last();
            Assert.Equal("No veo el menú de clientes", mail.Body);
            Assert.Equal("tester@milefen.local", mail.From);
        }
    }
}
