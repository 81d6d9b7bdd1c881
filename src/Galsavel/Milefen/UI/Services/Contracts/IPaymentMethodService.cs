/*
 * WCF CRUD contract for payment methods. Get and GetList take no AuditLog, while the writes each
 * carry one first.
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
    public interface IPaymentMethodService
    {
        [OperationContract]
        Task<PaymentMethod<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<PaymentMethod<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<PaymentMethod<Guid>> Add(AuditLog auditLog, PaymentMethod<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, PaymentMethod<Guid> entity);
        /// <summary>
        /// Delete receives the full entity rather than an Id and completes without a result.
        /// </summary>
        [OperationContract]
        Task Delete(AuditLog auditLog, PaymentMethod<Guid> entity);
    }
}
