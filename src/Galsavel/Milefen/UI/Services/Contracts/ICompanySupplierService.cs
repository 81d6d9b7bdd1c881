/*
 * A WCF contract for company suppliers: a list by state, a single read, an update and a list of
 * active suppliers by category, all with an AuditLog.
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
    public interface ICompanySupplierService
    {
        /// <summary>
        /// Takes two separate booleans, CompanySupplierState and state, besides the GridOptions,
        /// and sends both as given.
        /// </summary>
        [OperationContract]
        Task<GridResult<CompanySupplier<Guid>>> GetCompanySupplierByState(AuditLog auditLog, bool CompanySupplierState, GridOptions options, bool state);
        [OperationContract(Name = "GetAudit")]
        Task<CompanySupplier<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task Update(AuditLog auditLog, CompanySupplier<Guid> entity);
        [OperationContract]
        Task<GridResult<CompanySupplier<Guid>>> GetSupplierActiveByCategory(AuditLog auditLog, Guid UserID, Guid BiddingID, string Value);
    }
}
