/*
 * Forwards city get, list, add, update, delete and list-by-id requests to ICityService through the
 * inherited Call helper. Each method is a single lambda that passes its arguments unchanged and
 * returns Call's Task.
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
    public class CityService : ServiceAgent<ICityService>, ICityService
    {
        public CityService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<City<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<GridResult<City<Guid>>> GetList(GridOptions options) => Call(c => c.GetList(options));

        public Task<City<Guid>> Add(AuditLog auditLog, City<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, City<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, City<Guid> entity) => Call(c => c.Delete(auditLog, entity));

        /// <summary>
        /// Unlike the bidding agents' methods of the same name, this one takes no AuditLog. A null
        /// options is forwarded as is.
        /// </summary>
        public Task<GridResult<City<Guid>>> GetListByIdOptionTwo(Guid Id, GridOptions options = null) => Call(c => c.GetListByIdOptionTwo(Id, options));
    }
}
