/*
 * WCF CRUD contract for product types. The Guid lookup and the list take no AuditLog, but Add,
 * Update and Delete each take one first.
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
    public interface IProductTypeService
    {
        [OperationContract]
        Task<ProductType<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<ProductType<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<ProductType<Guid>> Add(AuditLog auditLog, ProductType<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, ProductType<Guid> entity);
        /// <summary>
        /// Delete takes the entire entity, not its Id, and returns no value.
        /// </summary>
        [OperationContract]
        Task Delete(AuditLog auditLog, ProductType<Guid> entity);
    }
}
