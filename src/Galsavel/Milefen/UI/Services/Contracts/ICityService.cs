/*
 * A WCF contract for cities: single and list reads, add, update, delete and a list by Id. Only the
 * three writes send an AuditLog.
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
    public interface ICityService
    {
        [OperationContract]
        Task<City<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<City<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<City<Guid>> Add(AuditLog auditLog, City<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, City<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, City<Guid> entity);
        /// <summary>
        /// GridOptions defaults to null here, so callers may list by Id without giving any options.
        /// </summary>
        [OperationContract]
        Task<GridResult<City<Guid>>> GetListByIdOptionTwo(Guid Id, GridOptions options = null);
    }
}
