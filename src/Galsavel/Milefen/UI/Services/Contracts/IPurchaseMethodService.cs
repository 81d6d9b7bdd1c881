/*
 * WCF CRUD contract for purchase methods. The reads are unaudited, whereas each write takes an
 * AuditLog as its first argument.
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
    public interface IPurchaseMethodService
    {
        [OperationContract]
        Task<PurchaseMethod<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<PurchaseMethod<Guid>>> GetList(GridOptions options);
        /// <summary>
        /// Only Add returns an entity; Update and Delete complete without a result.
        /// </summary>
        [OperationContract]
        Task<PurchaseMethod<Guid>> Add(AuditLog auditLog, PurchaseMethod<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, PurchaseMethod<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, PurchaseMethod<Guid> entity);
    }
}
