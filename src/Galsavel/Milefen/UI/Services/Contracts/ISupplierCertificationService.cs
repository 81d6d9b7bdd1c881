/*
 * WCF contract for supplier certifications keyed by Guid: a grid listing, read one, add, update
 * and delete. The listing takes a Guid alongside its grid options; reads go without an AuditLog,
 * each write takes one first, and only Add returns an entity.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface ISupplierCertificationService
    {
        [OperationContract]
        Task<GridResult<SupplierCertification<Guid>>> GetListPaginadoById(Guid Id, GridOptions options);
        [OperationContract]
        Task<SupplierCertification<Guid>> Get(Guid Id);
        [OperationContract]
        Task<SupplierCertification<Guid>> Add(AuditLog auditLog, SupplierCertification<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, SupplierCertification<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, SupplierCertification<Guid> entity);
    }
}
