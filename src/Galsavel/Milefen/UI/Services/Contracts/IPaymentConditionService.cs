/*
 * WCF CRUD contract for payment conditions, keyed by Guid. Lookups run without an AuditLog, while
 * Add, Update and Delete each require one.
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
    public interface IPaymentConditionService
    {
        [OperationContract]
        Task<PaymentCondition<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<PaymentCondition<Guid>>> GetList(GridOptions options);
        /// <summary>
        /// Add returns the payment condition; Update and Delete return no value.
        /// </summary>
        [OperationContract]
        Task<PaymentCondition<Guid>> Add(AuditLog auditLog, PaymentCondition<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, PaymentCondition<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, PaymentCondition<Guid> entity);
    }
}
