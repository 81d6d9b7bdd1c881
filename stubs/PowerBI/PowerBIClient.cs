// Stand-in for the Power BI .NET client (Microsoft.PowerBI.Api, V2): the client and the two report
// operations the web app calls (also under their group-overload names), over HTTP to the Power BI
// REST API (here the sign-in stand-in).
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.PowerBI.Api.V2.Models;
using Microsoft.Rest;
using Newtonsoft.Json;

namespace Microsoft.PowerBI.Api.V2
{
    public class PowerBIClient : IDisposable
    {
        public PowerBIClient(Uri baseUri, ServiceClientCredentials credentials)
        {
            BaseUri = baseUri;
            Credentials = credentials;
            // A plain HttpClient sends each request once. The generated client's Microsoft.Rest
            // ServiceClient base puts a retry handler in front of its HttpClient.
            HttpClient = new HttpClient();
            Reports = new ReportsOperations(this);
        }

        public Uri BaseUri { get; set; }
        public ServiceClientCredentials Credentials { get; }
        public HttpClient HttpClient { get; }
        public ReportsOperations Reports { get; }

        /// <summary>Sends a request to {BaseUri}/{path} with the credentials applied; an answer that is
        /// not a success is thrown as HttpOperationException carrying the request and response.</summary>
        internal async Task<T> SendAsync<T>(HttpMethod method, string path, object body, CancellationToken cancellationToken)
        {
            using (var request = new HttpRequestMessage(method, BaseUri.AbsoluteUri.TrimEnd('/') + "/" + path))
            {
                string requestContent = null;
                if (body != null)
                {
                    requestContent = JsonConvert.SerializeObject(body);
                    request.Content = new StringContent(requestContent, Encoding.UTF8, "application/json");
                }
                if (Credentials != null)
                    await Credentials.ProcessHttpRequestAsync(request, cancellationToken);
                using (var response = await HttpClient.SendAsync(request, cancellationToken))
                {
                    var content = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                        throw new HttpOperationException("Operation returned an invalid status code '" + response.StatusCode + "'")
                        {
                            Request = new HttpRequestMessageWrapper(request, requestContent),
                            Response = new HttpResponseMessageWrapper(response, content)
                        };
                    return JsonConvert.DeserializeObject<T>(content);
                }
            }
        }

        public void Dispose()
        {
            HttpClient.Dispose();
        }
    }

    public class ReportsOperations
    {
        private readonly PowerBIClient client;

        public ReportsOperations(PowerBIClient client)
        {
            this.client = client;
        }

        /// <summary>GET v1.0/myorg/groups/{groupId}/reports</summary>
        public Task<ODataResponseListReport> GetReportsInGroupAsync(string groupId, CancellationToken cancellationToken = default)
        {
            // A null groupId throws ArgumentNullException here from Uri.EscapeDataString. The
            // generated client checks required parameters first and throws Microsoft.Rest's
            // ValidationException.
            return client.SendAsync<ODataResponseListReport>(HttpMethod.Get, "v1.0/myorg/groups/" + Uri.EscapeDataString(groupId) + "/reports", null, cancellationToken);
        }

        /// <summary>GET v1.0/myorg/groups/{groupId}/reports (the group overload)</summary>
        public Task<ODataResponseListReport> GetReportsAsync(string groupId, CancellationToken cancellationToken = default)
        {
            return GetReportsInGroupAsync(groupId, cancellationToken);
        }

        /// <summary>POST v1.0/myorg/groups/{groupId}/reports/{reportId}/GenerateToken (the group overload)</summary>
        public Task<EmbedToken> GenerateTokenAsync(string groupId, string reportId, GenerateTokenRequest requestParameters, CancellationToken cancellationToken = default)
        {
            return GenerateTokenInGroupAsync(groupId, reportId, requestParameters, cancellationToken);
        }

        /// <summary>POST v1.0/myorg/groups/{groupId}/reports/{reportId}/GenerateToken</summary>
        public Task<EmbedToken> GenerateTokenInGroupAsync(string groupId, string reportId, GenerateTokenRequest requestParameters, CancellationToken cancellationToken = default)
        {
            return client.SendAsync<EmbedToken>(HttpMethod.Post, "v1.0/myorg/groups/" + Uri.EscapeDataString(groupId) + "/reports/" + Uri.EscapeDataString(reportId) + "/GenerateToken", requestParameters, cancellationToken);
        }
    }
}
