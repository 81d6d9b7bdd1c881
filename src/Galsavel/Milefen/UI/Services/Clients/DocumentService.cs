/*
 * Client for document records. It forwards Get, GetList and the audited Add, Update and Delete to
 * IDocumentService through the inherited Call, with arguments unchanged.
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
    public class DocumentService : ServiceAgent<IDocumentService>, IDocumentService
    {
        public DocumentService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Looks up by Id alone; no AuditLog is sent for reads here.
        /// </summary>
        public Task<Document<Guid>> Get(Guid Id) => Call(c => c.Get(Id));

        public Task<GridResult<Document<Guid>>> GetList(GridOptions options) => Call(c => c.GetList(options));

        /// <summary>
        /// The task's result is the Document that the remote Add hands back.
        /// </summary>
        public Task<Document<Guid>> Add(AuditLog auditLog, Document<Guid> entity) => Call(c => c.Add(auditLog, entity));

        public Task Update(AuditLog auditLog, Document<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, Document<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
