/*
 * ServiceAgent-based client for ISupplierProductVariableService; it defines nothing but a
 * constructor that passes endpoint and proxy settings to the base class.
 */
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class SupplierProductVariableService : ServiceAgent<ISupplierProductVariableService>, ISupplierProductVariableService
    {
        public SupplierProductVariableService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
