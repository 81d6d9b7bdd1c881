/*
 * WCF contract for customer addresses in which every operation, reads included, takes an AuditLog
 * first.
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
    public interface ICustomerAddressService
    {
        [OperationContract]
        Task<CustomerAddress<Guid>> Get(AuditLog auditLog, Guid Id);
        /// <summary>
        /// Returns the addresses under the given Id as a GridResult. C# callers may omit options,
        /// in which case null is passed.
        /// </summary>
        [OperationContract]
        Task<GridResult<CustomerAddress<Guid>>> GetListPaginadoById(AuditLog auditLog, Guid Id, GridOptions options = null);
        [OperationContract]
        Task<CustomerAddress<Guid>> Add(AuditLog auditLog, CustomerAddress<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, CustomerAddress<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, CustomerAddress<Guid> entity);
    }
}
