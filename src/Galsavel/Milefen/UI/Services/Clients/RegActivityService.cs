/*
 * Serializes an Event with Json.NET and posts it as a UTF-8 JSON body through one static
 * HttpClient that all instances share.
 */
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;
using Newtonsoft.Json;

namespace Galsavel.Milefen.UI.Services
{
    /// <summary>
    /// Posts events as JSON to the registry function at FxGetUrlRegActivation + FxGetRegActivation.
    /// </summary>
    public class RegActivityService : IRegActivityService
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly RegActivityConfig _config;

        public RegActivityService(RegActivityConfig config)
        {
            _config = config;
        }

        public async Task SendMessageNotification(Event eventReg)
        {
            var content = new StringContent(JsonConvert.SerializeObject(eventReg), Encoding.UTF8, "application/json");
            // The two config values are concatenated with no separator, so any slash between them
            // must already be part of the configured strings.
            var response = await Http.PostAsync(_config.FxGetUrlRegActivation + _config.FxGetRegActivation, content);
            // A non-success status throws HttpRequestException and faults the returned task.
            response.EnsureSuccessStatusCode();
        }
    }
}
