using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PurchaseOrderService : ServiceAgent<IPurchaseOrderService>, IPurchaseOrderService
    {
        public PurchaseOrderService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<GridResult<PurchaseOrder<Guid>>> GetListParent(AuditLog auditLog, Guid PurchaseOrderStatusID, GridOptions options = null) => Call(c => c.GetListParent(auditLog, PurchaseOrderStatusID, options));

        public Task<PurchaseOrder<Guid>> Get(AuditLog auditLog, Guid Id) => Call(c => c.Get(auditLog, Id));
    }
}
