/*
 * WCF contract for type sale tax records keyed by Guid: read one, list a grid page, and add,
 * update or delete one. Only the writes take an AuditLog, and Add is the only one that returns an
 * entity.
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
    public interface ITypeSaleTaxService
    {
        [OperationContract]
        Task<TypeSaleTax<Guid>> Get(Guid Id);
        [OperationContract]
        Task<GridResult<TypeSaleTax<Guid>>> GetList(GridOptions options);
        [OperationContract]
        Task<TypeSaleTax<Guid>> Add(AuditLog auditLog, TypeSaleTax<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, TypeSaleTax<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, TypeSaleTax<Guid> entity);
    }
}
