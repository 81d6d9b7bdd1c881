/*
 * A WCF contract for company contacts, built like the address contract, with five operations that
 * all carry the caller's AuditLog.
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
    public interface ICompanyContactService
    {
        /// <summary>
        /// The wire names GetListOptions and GetAudit replace the C# names GetList and Get.
        /// Changing either attribute changes what the service must expose.
        /// </summary>
        [OperationContract(Name = "GetListOptions")]
        Task<GridResult<CompanyContact<Guid>>> GetList(AuditLog auditLog, GridOptions options);
        [OperationContract(Name = "GetAudit")]
        Task<CompanyContact<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task<CompanyContact<Guid>> Add(AuditLog auditLog, CompanyContact<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, CompanyContact<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, CompanyContact<Guid> entity);
    }
}
