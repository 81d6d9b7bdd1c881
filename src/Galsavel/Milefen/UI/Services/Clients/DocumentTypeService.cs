/*
 * Client for document types offering one read: a parameterless GetList forwarded to
 * IDocumentTypeService through the inherited Call.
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
    public class DocumentTypeService : ServiceAgent<IDocumentTypeService>, IDocumentTypeService
    {
        public DocumentTypeService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// No grid options or AuditLog are sent; the caller gets whatever GridResult the remote
        /// side returns.
        /// </summary>
        public Task<GridResult<DocumentType<Guid>>> GetList() => Call(c => c.GetList());
    }
}
