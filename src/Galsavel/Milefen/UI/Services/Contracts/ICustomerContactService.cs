/*
 * WCF contract for customer contacts in which every operation, including the two reads, takes an
 * AuditLog as its first argument.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface ICustomerContactService
    {
        [OperationContract]
        Task<CustomerContact<Guid>> Get(AuditLog auditLog, Guid Id);
        /// <summary>
        /// Lists the contacts under the given Id as a GridResult. Options are optional for C#
        /// callers and default to null.
        /// </summary>
        [OperationContract]
        Task<GridResult<CustomerContact<Guid>>> GetListPaginadoById(AuditLog auditLog, Guid Id, GridOptions options = null);
        [OperationContract]
        Task<CustomerContact<Guid>> Add(AuditLog auditLog, CustomerContact<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, CustomerContact<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, CustomerContact<Guid> entity);
    }
}
