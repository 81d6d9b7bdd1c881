/*
 * A WCF contract for categories. Reads go without an audit log and writes with one, and there are
 * two list reads.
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
    public interface ICategoryService
    {
        [OperationContract]
        Task<Category<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<Category<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<Category<Guid>> Add(AuditLog auditLog, Category<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, Category<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, Category<Guid> entity);
        /// <summary>
        /// The overload with no parameters is published as GetAll, so its WCF operation name
        /// differs from the GetList that takes GridOptions.
        /// </summary>
        [OperationContract(Name = "GetAll")]
        Task<GridResult<Category<Guid>>> GetList();
    }
}
