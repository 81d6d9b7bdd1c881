/*
 * Client for country records. Get and GetList read; Add, Update and Delete write. Each forwards
 * its arguments unchanged to the same-named ICountryService operation through the inherited Call.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class CountryService : ServiceAgent<ICountryService>, ICountryService
    {
        public CountryService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<Country<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<GridResult<Country<Guid>>> GetList(GridOptions options) => Call(c => c.GetList(options));

        /// <summary>
        /// Unlike Update and Delete, Add yields a Country, which is whatever the remote Add
        /// returns, passed back as is.
        /// </summary>
        public Task<Country<Guid>> Add(AuditLog auditLog, Country<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, Country<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, Country<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
