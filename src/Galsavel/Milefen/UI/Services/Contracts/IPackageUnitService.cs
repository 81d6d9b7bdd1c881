/*
 * WCF CRUD contract for package units. The two reads take no AuditLog, and each write takes one as
 * its first argument.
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
    public interface IPackageUnitService
    {
        [OperationContract]
        Task<PackageUnit<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<PackageUnit<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<PackageUnit<Guid>> Add(AuditLog auditLog, PackageUnit<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, PackageUnit<Guid> entity);
        /// <summary>
        /// Delete takes the whole entity and returns only a completed Task, as Update does.
        /// </summary>
        [OperationContract]
        Task Delete(AuditLog auditLog, PackageUnit<Guid> entity);
    }
}
