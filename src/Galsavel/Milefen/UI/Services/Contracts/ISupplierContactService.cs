/*
 * WCF contract for supplier contacts keyed by Guid, offering a grid listing that takes a Guid with
 * its options, a single read, and add, update and delete. Only the writes take an AuditLog; Update
 * and Delete return no value.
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
    public interface ISupplierContactService
    {
        [OperationContract]
        Task<GridResult<SupplierContact<Guid>>> GetListPaginadoById(Guid Id, GridOptions options);
        [OperationContract]
        Task<SupplierContact<Guid>> Get(Guid Id);
        [OperationContract]
        Task<SupplierContact<Guid>> Add(AuditLog auditLog, SupplierContact<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, SupplierContact<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, SupplierContact<Guid> entity);
    }
}
