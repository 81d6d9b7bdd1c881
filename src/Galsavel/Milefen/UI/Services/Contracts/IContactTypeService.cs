/*
 * A WCF contract for contact types. Reads by Id or GridOptions take no AuditLog, and Add, Update
 * and Delete send one with the entity. Add returns a ContactType, while Update and Delete return a
 * bare Task.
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
    public interface IContactTypeService
    {
        [OperationContract]
        Task<ContactType<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<ContactType<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<ContactType<Guid>> Add(AuditLog auditLog, ContactType<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, ContactType<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, ContactType<Guid> entity);
    }
}
