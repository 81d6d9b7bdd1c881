/*
 * Forwards bidding-supplier add, list, update and delete requests to IBiddingSupplierService
 * through the inherited Call helper. Each method returns the Task that Call produces and does no
 * checks of its own.
 */
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Configuration;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.UI.Services
{
    public class BiddingSupplierService : ServiceAgent<IBiddingSupplierService>, IBiddingSupplierService
    {
        public BiddingSupplierService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<BiddingSupplier<Guid>> Add(AuditLog auditLog, BiddingSupplier<Guid> entity) => Call(c => c.Add(auditLog, entity));

        /// <summary>
        /// GetListById takes no grid options, while GetListByIdOptionTwo accepts optional ones, and
        /// each maps to its own contract operation.
        /// </summary>
        public Task<GridResult<BiddingSupplier<Guid>>> GetListById(AuditLog auditLog, Guid Id) => Call(c => c.GetListById(auditLog, Id));

        public Task Update(AuditLog auditLog, BiddingSupplier<Guid> entity) => Call(c => c.Update(auditLog, entity));

        public Task Delete(AuditLog auditLog, BiddingSupplier<Guid> entity) => Call(c => c.Delete(auditLog, entity));

        public Task<GridResult<BiddingSupplier<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null) => Call(c => c.GetListByIdOptionTwo(auditLog, Id, options));
    }
}
