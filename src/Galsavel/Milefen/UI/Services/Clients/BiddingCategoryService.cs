/*
 * Sends bidding-category add, list-by-id and delete requests through the Call helper inherited
 * from ServiceAgent. Each method passes its arguments unchanged to the IBiddingCategoryService
 * operation of the same name and returns the Task that Call produces.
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
    public class BiddingCategoryService : ServiceAgent<IBiddingCategoryService>, IBiddingCategoryService
    {
        public BiddingCategoryService(string endpoint, ProxyConfig proxyConfig) : base(endpoint, proxyConfig)
        {
        }

        public Task<BiddingCategory<Guid>> Add(AuditLog auditLog, BiddingCategory<Guid> entity) => Call(c => c.Add(auditLog, entity));

        /// <summary>
        /// When options is left at its default of null it is passed on as null, because no paging
        /// defaults are filled in here.
        /// </summary>
        public Task<GridResult<BiddingCategory<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null) => Call(c => c.GetListByIdOptionTwo(auditLog, Id, options));

        public Task Delete(AuditLog auditLog, BiddingCategory<Guid> entity) => Call(c => c.Delete(auditLog, entity));
    }
}
