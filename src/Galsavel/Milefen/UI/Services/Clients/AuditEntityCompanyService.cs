/*
 * Client agent that lists a company's audited entities and updates one of them. Each method passes
 * its arguments unchanged to the contract operation of the same name through the base class's
 * Call.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class AuditEntityCompanyService : ServiceAgent<IAuditEntityCompanyService>, IAuditEntityCompanyService
    {
        public AuditEntityCompanyService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<AuditEntityCompany<Guid>>> GetList(AuditLog auditLog, GridOptions options) => Call(c => c.GetList(auditLog, options));

        /// <summary>
        /// Returns the forwarded task, which carries no result value, only completion.
        /// </summary>
        public Task Update(AuditLog auditLog, AuditEntityCompany<Guid> entity) => Call(c => c.Update(auditLog, entity));
    }
}
