/*
 * WCF CRUD contract for manufacturers, with Guid-keyed reads that skip the AuditLog and audited
 * writes. Alongside the operations it declares a synchronous list property.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IManufacturerService
    {
        [OperationContract]
        Task<Manufacturer<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<Manufacturer<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<Manufacturer<Guid>> Add(AuditLog auditLog, Manufacturer<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, Manufacturer<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, Manufacturer<Guid> entity);
        // Every manufacturer, read synchronously; not an operation of the service.
        IEnumerable<Manufacturer<Guid>> ManufacturerList { get; }
        /// <summary>
        /// This is the second GetList overload, so WCF needs its own wire name, GetAll. It takes
        /// neither options nor an AuditLog.
        /// </summary>
        [OperationContract(Name = "GetAll")]
        Task<GridResult<Manufacturer<Guid>>> GetList();
    }
}
