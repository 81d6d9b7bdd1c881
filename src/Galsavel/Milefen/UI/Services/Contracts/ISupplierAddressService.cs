/*
 * WCF contract for supplier addresses keyed by Guid: a grid listing, read one, add, update and
 * delete. The listing takes a Guid alongside its grid options; only the three writes take an
 * AuditLog, and only Add returns an entity.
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
    public interface ISupplierAddressService
    {
        [OperationContract]
        Task<GridResult<SupplierAddress<Guid>>> GetListPaginadoById(Guid Id, GridOptions options);
        [OperationContract]
        Task<SupplierAddress<Guid>> Get(Guid Id);
        [OperationContract]
        Task<SupplierAddress<Guid>> Add(AuditLog auditLog, SupplierAddress<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, SupplierAddress<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, SupplierAddress<Guid> entity);
    }
}
