/*
 * Forwards company-address list, get, add, update and delete calls to ICompanyAddressService
 * through the inherited Call helper. Every method takes an AuditLog first and returns the Task
 * from Call without changing any argument.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class CompanyAddressService : ServiceAgent<ICompanyAddressService>, ICompanyAddressService
    {
        public CompanyAddressService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// options has no default here, so callers must pass it explicitly, and null is forwarded
        /// unchanged.
        /// </summary>
        public Task<GridResult<CompanyAddress<Guid>>> GetList(AuditLog auditLog, GridOptions options) => Call(c => c.GetList(auditLog, options));

        public Task<CompanyAddress<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));

        public Task<CompanyAddress<Guid>> Add(AuditLog auditLog, CompanyAddress<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, CompanyAddress<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, CompanyAddress<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
