/*
 * WCF CRUD contract for geographical states, plus a list filtered by a parent Id. Only the writes
 * take an AuditLog.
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
    public interface IGeographicalStateService
    {
        [OperationContract]
        Task<GeographicalState<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<GeographicalState<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<GeographicalState<Guid>> Add(AuditLog auditLog, GeographicalState<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, GeographicalState<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, GeographicalState<Guid> entity);
        /// <summary>
        /// Lists the states under the given parent Id without an AuditLog. C# callers may omit
        /// options, which then arrive as null.
        /// </summary>
        [OperationContract]
        Task<GridResult<GeographicalState<Guid>>> GetListParent(Guid Id, GridOptions options = null);
    }
}
