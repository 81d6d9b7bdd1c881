using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Concurrence;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IConcurrenceService
    {
        [OperationContract]
        Task<GridResult<Concurrence<Guid>>> GetByCode(AuditLog auditLog, string Code, GridOptions options = null);
        [OperationContract]
        Task Delete(AuditLog auditLog, Concurrence<Guid> entity);
    }
}
