/*
 * Client agent for the acknowledgment contract. It adds no members of its own; the constructor
 * only passes the endpoint and proxy settings to its base.
 */
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class AcknowledgmentService : ServiceAgent<IAcknowledgmentService>, IAcknowledgmentService
    {
        public AcknowledgmentService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
