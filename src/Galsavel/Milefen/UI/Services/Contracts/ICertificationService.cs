/*
 * A WCF contract for certifications with five operations. Get by Id and GetList by GridOptions go
 * without an AuditLog, while Add, Update and Delete carry one. Add returns a Certification; Update
 * and Delete just complete.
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
    public interface ICertificationService
    {
        [OperationContract]
        Task<Certification<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<Certification<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<Certification<Guid>> Add(AuditLog auditLog, Certification<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, Certification<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, Certification<Guid> entity);
    }
}
