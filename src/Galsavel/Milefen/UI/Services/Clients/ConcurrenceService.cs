/*
 * Forwards concurrence lookups by code and by document, add and delete to IConcurrenceService
 * through the inherited Call helper. Each method returns Call's Task without checking its inputs.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Concurrence;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class ConcurrenceService : ServiceAgent<IConcurrenceService>, IConcurrenceService
    {
        public ConcurrenceService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// GetByCode returns a grid of matches, whereas GetByDocument returns a single Concurrence.
        /// options defaults to null.
        /// </summary>
        public Task<GridResult<Concurrence<Guid>>> GetByCode(AuditLog auditLog, string Code, GridOptions options = null) => Call(c => c.GetByCode(auditLog, Code, options));

        public Task Delete(AuditLog auditLog, Concurrence<Guid> entity) => Call(c => c.Delete(auditLog, entity));

        public Task<Concurrence<Guid>> GetByDocument(AuditLog auditLog, Guid DocumentID) => Call(c => c.GetByDocument(auditLog, DocumentID));

        public Task<Concurrence<Guid>> Add(AuditLog auditLog, Concurrence<Guid> entity) => Call(c => c.Add(auditLog, entity));
    }
}
