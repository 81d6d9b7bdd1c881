using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PodiumCriteriaService : ServiceAgent<IPodiumCriteriaService>, IPodiumCriteriaService
    {
        public PodiumCriteriaService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<PodiumCriteria<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<GridResult<PodiumCriteria<Guid>>> GetList() => Call(c => c.GetList());
    }
}
