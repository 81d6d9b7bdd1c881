/*
 * ServiceAgent-based client for IProductQualityService; its sole member hands endpoint and proxy
 * settings to the base constructor.
 */
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class ProductQualityService : ServiceAgent<IProductQualityService>, IProductQualityService
    {
        public ProductQualityService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
