using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class TypeSaleTaxService : ServiceAgent<ITypeSaleTaxService>, ITypeSaleTaxService
    {
        public TypeSaleTaxService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }
    }
}
