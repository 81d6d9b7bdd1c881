/*
 * A client for IVariableService built on ServiceAgent. It adds no members and only passes the
 * endpoint and proxy settings to the base.
 */
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class VariableService : ServiceAgent<IVariableService>, IVariableService
    {
        public VariableService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
