/*
 * WCF contract for supplier categories: a grid listing that takes a Guid with its options, an add
 * and a delete, with no single read or update. Both writes take an AuditLog.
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
    public interface ISupplierCategoryService
    {
        [OperationContract]
        Task<GridResult<SupplierCategory<Guid>>> GetListPaginadoById(Guid Id, GridOptions options);
        [OperationContract]
        Task<SupplierCategory<Guid>> Add(AuditLog auditLog, SupplierCategory<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, SupplierCategory<Guid> entity);
    }
}
