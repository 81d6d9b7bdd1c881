using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class TemplatePodiumCriteriaTemplateService : ServiceAgent<ITemplatePodiumCriteriaTemplateService>, ITemplatePodiumCriteriaTemplateService
    {
        public TemplatePodiumCriteriaTemplateService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<TemplatePodiumCriteriaTemplate<Guid>>> GetListParent(Guid Id) => Call(c => c.GetListParent(Id));
    }
}
