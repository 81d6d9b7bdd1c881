/*
 * ServiceAgent-based client for IProductVariableService with no operations beyond a constructor
 * that forwards endpoint and proxy settings.
 */
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class ProductVariableService : ServiceAgent<IProductVariableService>, IProductVariableService
    {
        public ProductVariableService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
