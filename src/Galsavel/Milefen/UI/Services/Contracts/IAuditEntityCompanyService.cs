/*
 * A WCF contract for audit entity settings per company, with one list read and one update. Both
 * send the caller's AuditLog along with the data.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IAuditEntityCompanyService
    {
        [OperationContract]
        Task<GridResult<AuditEntityCompany<Guid>>> GetList(AuditLog auditLog, GridOptions options);
        [OperationContract]
        Task Update(AuditLog auditLog, AuditEntityCompany<Guid> entity);
    }
}
