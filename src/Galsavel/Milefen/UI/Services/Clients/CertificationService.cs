/*
 * Forwards certification get, list, add, update and delete calls to ICertificationService through
 * the inherited Call helper. Each method returns the Task that Call produces, with no argument
 * checks here.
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
    public class CertificationService : ServiceAgent<ICertificationService>, ICertificationService
    {
        public CertificationService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Get and GetList send no AuditLog, while Add, Update and Delete each take one as their
        /// first argument.
        /// </summary>
        public Task<Certification<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<GridResult<Certification<Guid>>> GetList(GridOptions options) => Call(c => c.GetList(options));

        public Task<Certification<Guid>> Add(AuditLog auditLog, Certification<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, Certification<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, Certification<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
