using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class ManufacturerService : ServiceAgent<IManufacturerService>, IManufacturerService
    {
        public ManufacturerService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<Manufacturer<Guid>>> GetList() => Call(c => c.GetList());

        public IEnumerable<Manufacturer<Guid>> ManufacturerList => GetList().GetAwaiter().GetResult().Data;
    }
}
