/*
 * WCF contract for purchase planning products that offers two grid listings and a delete, with no
 * read or add of a single item. Every operation takes an AuditLog first.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchasePlanning;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IPurchasePlanningProductService
    {
        /// <summary>
        /// Adds a QueryDefinition to the listing and, unlike GetList, lets the grid options be
        /// omitted.
        /// </summary>
        [OperationContract]
        Task<GridResult<PurchasePlanningProduct<Guid>>> GetListPagingQuery(AuditLog auditLog, QueryDefinition query, GridOptions options = null);
        [OperationContract]
        Task<GridResult<PurchasePlanningProduct<Guid>>> GetList(AuditLog auditLog, GridOptions options);
        [OperationContract]
        Task Delete(AuditLog auditLog, PurchasePlanningProduct<Guid> entity);
    }
}
