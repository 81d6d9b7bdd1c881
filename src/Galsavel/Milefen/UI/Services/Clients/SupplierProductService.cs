/*
 * ServiceAgent-based client for ISupplierProductService with only a constructor, which forwards
 * endpoint and proxy settings to the base class.
 */
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class SupplierProductService : ServiceAgent<ISupplierProductService>, ISupplierProductService
    {
        public SupplierProductService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
