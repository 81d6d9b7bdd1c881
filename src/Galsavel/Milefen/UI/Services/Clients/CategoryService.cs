using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class CategoryService : ServiceAgent<ICategoryService>, ICategoryService
    {
        public CategoryService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<Category<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<GridResult<Category<Guid>>> GetList() => Call(c => c.GetList());
    }
}
