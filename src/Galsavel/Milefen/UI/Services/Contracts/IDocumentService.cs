/*
 * WCF CRUD contract for documents. Get and GetList run without an AuditLog, while the writes each
 * require one.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IDocumentService
    {
        [OperationContract]
        Task<Document<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<Document<Guid>>> GetList(GridOptions options);
        /// <summary>
        /// Add returns the stored document; Update and Delete return only a completed Task and take
        /// the full entity.
        /// </summary>
        [OperationContract]
        Task<Document<Guid>> Add(AuditLog auditLog, Document<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, Document<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, Document<Guid> entity);
    }
}
