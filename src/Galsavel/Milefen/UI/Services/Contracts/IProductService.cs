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
    }
}
