/*
 * WCF CRUD contract for logistic companies. Get and GetList take no AuditLog, while Add, Update
 * and Delete each need one.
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
    public interface ILogisticCompanyService
    {
        [OperationContract]
        Task<LogisticCompany<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<LogisticCompany<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<LogisticCompany<Guid>> Add(AuditLog auditLog, LogisticCompany<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, LogisticCompany<Guid> entity);
        /// <summary>
        /// Delete takes the full entity rather than its Id and completes without a result.
        /// </summary>
        [OperationContract]
        Task Delete(AuditLog auditLog, LogisticCompany<Guid> entity);
    }
}
