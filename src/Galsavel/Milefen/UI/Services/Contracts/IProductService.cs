/*
 * WCF contract for products in which every operation takes an AuditLog. It offers lookups,
 * filtered GridResult lists, Add and Update, plus three bulk operations that return no data.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.Services.Contracts
{
    [ServiceContract]
    public interface IProductService
    {
        [OperationContract]
        Task<GridResult<Product<Guid>>> GetList(AuditLog auditLog, GridOptions options);
        [OperationContract]
        Task<Product<Guid>> Get(AuditLog auditLog, Guid Id);
        [OperationContract]
        Task Update(AuditLog auditLog, Product<Guid> entity);
        [OperationContract]
        Task<Product<Guid>> Add(AuditLog auditLog, Product<Guid> entity);
        [OperationContract]
        Task<GridResult<Product<Guid>>> GetListParentOption(AuditLog auditLog, Guid BiddingID, string Value, GridOptions options = null);
        [OperationContract]
        Task<GridResult<Product<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid UserID, Guid Id, string Value, GridOptions options = null);
        /// <summary>
        /// CreateTemplate, GenerateReport and InsertOrUpdateProducts each take an email and return
        /// only a completed Task, so no result comes back in the response.
        /// </summary>
        [OperationContract]
        Task CreateTemplate(AuditLog auditLog, string email, bool IsUpdate);
        [OperationContract]
        Task GenerateReport(AuditLog auditLog, string email);
        /// <summary>
        /// Identifies its input by FileID rather than carrying the product data in the call itself.
        /// </summary>
        [OperationContract]
        Task InsertOrUpdateProducts(AuditLog auditLog, string email, Guid FileID, bool IsUpdate);
    }
}
