/*
 * WCF contract for maintaining purchase order types keyed by Guid: read one, list a grid page, and
 * add, update or delete one. Only the three writes take an AuditLog, passed first; Add returns an
 * entity, while Update and Delete complete with no value.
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
    public interface IPurchaseOrderTypeService
    {
        [OperationContract]
        Task<PurchaseOrderType<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<PurchaseOrderType<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<PurchaseOrderType<Guid>> Add(AuditLog auditLog, PurchaseOrderType<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, PurchaseOrderType<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, PurchaseOrderType<Guid> entity);
    }
}
