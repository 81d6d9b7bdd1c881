// Stand-in for the Power BI .NET client's models (Microsoft.PowerBI.Api.V2.Models): the report list,
// a report, the embed-token request and the embed token, as the REST API's JSON names them.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Microsoft.PowerBI.Api.V2.Models
{
    public class ODataResponseListReport
    {
        [JsonProperty("value")]
        public IList<Report> Value { get; set; }
    }

    public class Report
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("embedUrl")]
        public string EmbedUrl { get; set; }
    }

    public class GenerateTokenRequest
    {
        public GenerateTokenRequest(string accessLevel = null)
        {
            AccessLevel = accessLevel;
        }

        [JsonProperty("accessLevel")]
        public string AccessLevel { get; set; }
    }

    public class EmbedToken
    {
        [JsonProperty("token")]
        public string Token { get; set; }
    }
}
