/*
 * WCF CRUD contract for currencies. The Guid lookup and the options-driven list need no AuditLog,
 * but Add, Update and Delete each take one first.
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
    public interface ICurrencyService
    {
        [OperationContract]
        Task<Currency<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<Currency<Guid>>> GetList(GridOptions options);
        /// <summary>
        /// Only Add hands an entity back; the other two writes complete without a result.
        /// </summary>
        [OperationContract]
        Task<Currency<Guid>> Add(AuditLog auditLog, Currency<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, Currency<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, Currency<Guid> entity);
    }
}
