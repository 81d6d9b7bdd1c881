/*
 * Binds ICountryCategoryVariableService to ServiceAgent with the given endpoint and proxy
 * settings, and declares no operations of its own beyond its constructor.
 */
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class CountryCategoryVariableService : ServiceAgent<ICountryCategoryVariableService>, ICountryCategoryVariableService
    {
        public CountryCategoryVariableService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
