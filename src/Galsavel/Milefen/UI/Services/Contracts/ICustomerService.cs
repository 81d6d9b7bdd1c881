/*
 * WCF contract for customers. Every operation except the parameterless list takes an AuditLog, and
 * list results come back as GridResult pages.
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
    public interface ICustomerService
    {
        [OperationContract]
        Task<Customer<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task<GridResult<Customer<Guid>>> GetList(AuditLog auditLog, GridOptions options);
        [OperationContract]
        Task<Customer<Guid>> Add(AuditLog auditLog, Customer<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, Customer<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, Customer<Guid> entity);
        /// <summary>
        /// This is an overload of GetList, so it needs the distinct wire name GetAll, because WCF
        /// does not allow two operations of one contract to share a name.
        /// </summary>
        [OperationContract(Name = "GetAll")]
        Task<GridResult<Customer<Guid>>> GetList();
    }
}
