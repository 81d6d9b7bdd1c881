/*
 * Read-only client for purchase order statuses: its single GetList forwards optional grid options
 * to IPurchaseOrderStatusService via the inherited Call helper.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class PurchaseOrderStatusService : ServiceAgent<IPurchaseOrderStatusService>, IPurchaseOrderStatusService
    {
        public PurchaseOrderStatusService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        /// <summary>
        /// Omitting options sends null to the contract rather than default grid options.
        /// </summary>
        public Task<GridResult<PurchaseOrderStatus<Guid>>> GetList(GridOptions options = null) => Call(c => c.GetList(options));
    }
}
