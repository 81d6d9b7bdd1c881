/*
 * WCF contract for product-supplier links that offers only an options-driven list and an Update,
 * both taking an AuditLog. There is no Add, Get or Delete.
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
    public interface IProductSupplierProductService
    {
        [OperationContract]
        Task Update(AuditLog auditLog, ProductSupplierProduct<Guid> entity);
        [OperationContract]
        Task<GridResult<ProductSupplierProduct<Guid>>> GetList(AuditLog auditLog, GridOptions options);
    }
}
