using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PurchaseOrderProductService : ServiceAgent<IPurchaseOrderProductService>, IPurchaseOrderProductService
    {
        public PurchaseOrderProductService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<PurchaseOrderProduct<Guid>>> GetListParent(AuditLog auditLog, Guid PurchaseOrderID, GridOptions options = null) => Call(c => c.GetListParent(auditLog, PurchaseOrderID, options));
    }
}
