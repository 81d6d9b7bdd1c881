/*
 * Binds IMenuService to ServiceAgent with the given endpoint and proxy settings, and declares no
 * operations of its own.
 */
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class MenuService : ServiceAgent<IMenuService>, IMenuService
    {
        public MenuService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
