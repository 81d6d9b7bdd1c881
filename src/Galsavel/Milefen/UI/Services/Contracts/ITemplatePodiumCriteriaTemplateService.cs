/*
 * WCF contract for template podium criteria templates keyed by Guid: list those under a parent,
 * read one, add, update and delete. The parent listing takes only a PodiumCriteriaTemplateID, with
 * no grid options or AuditLog; each write takes an AuditLog first.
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
    public interface ITemplatePodiumCriteriaTemplateService
    {
        [OperationContract]
        Task<GridResult<TemplatePodiumCriteriaTemplate<Guid>>> GetListParent(Guid PodiumCriteriaTemplateID);
        [OperationContract]
        Task<TemplatePodiumCriteriaTemplate<Guid>> Get(Guid Id);
        [OperationContract]
        Task<TemplatePodiumCriteriaTemplate<Guid>> Add(AuditLog auditLog, TemplatePodiumCriteriaTemplate<Guid> entity);
        [OperationContract]
        Task Update(AuditLog auditLog, TemplatePodiumCriteriaTemplate<Guid> entity);
        [OperationContract]
        Task Delete(AuditLog auditLog, TemplatePodiumCriteriaTemplate<Guid> entity);
    }
}
