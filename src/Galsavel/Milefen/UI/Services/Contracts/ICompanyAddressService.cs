/*
 * A WCF contract for company addresses: list, single read, add, update and delete, every one sent
 * with an AuditLog.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface ICompanyAddressService
    {
        /// <summary>
        /// GetList and Get are published as GetListOptions and GetAudit, so those names, not the C#
        /// ones, must match the service.
        /// </summary>
        [OperationContract(Name = "GetListOptions")]
        Task<GridResult<CompanyAddress<Guid>>> GetList(AuditLog auditLog, GridOptions options);
        [OperationContract(Name = "GetAudit")]
        Task<CompanyAddress<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task<CompanyAddress<Guid>> Add(AuditLog auditLog, CompanyAddress<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, CompanyAddress<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, CompanyAddress<Guid> entity);
    }
}
