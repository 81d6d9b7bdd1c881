/*
 * Client for manufacturers: the usual audited writes and reads, a parameterless GetList, and
 * ManufacturerList, a synchronous view over GetList, all built on the inherited Call.
 */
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

        public Task<Manufacturer<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<GridResult<Manufacturer<Guid>>> GetList(GridOptions options) => Call(c => c.GetList(options));

        public Task<Manufacturer<Guid>> Add(AuditLog auditLog, Manufacturer<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, Manufacturer<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, Manufacturer<Guid> entity) => Call(c => c.Delete(auditLog, entity));

        /// <summary>
        /// Each read makes a fresh call to GetList(null), which binds to the GridOptions overload,
        /// and blocks until that call finishes. GetResult rethrows the original exception rather
        /// than an AggregateException.
        /// </summary>
        public IEnumerable<Manufacturer<Guid>> ManufacturerList => GetList(null).GetAwaiter().GetResult().Data;

        /// <summary>
        /// This calls a different remote operation from GetList(options).
        /// </summary>
        public Task<GridResult<Manufacturer<Guid>>> GetList() => Call(c => c.GetList());
    }
}
