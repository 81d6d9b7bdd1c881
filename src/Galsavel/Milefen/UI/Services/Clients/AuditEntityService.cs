/*
 * Client agent for the audit entity contract. It adds no members; its constructor only passes the
 * endpoint and proxy settings to its base.
 */
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class AuditEntityService : ServiceAgent<IAuditEntityService>, IAuditEntityService
    {
        public AuditEntityService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
