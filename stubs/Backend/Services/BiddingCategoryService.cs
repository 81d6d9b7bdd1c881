// Stand-in for the maker's backend: the IBiddingCategoryService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class BiddingCategoryService : CrudService<BiddingCategory<Guid>>, IBiddingCategoryService
    {
        public BiddingCategoryService(Store store) : base(store)
        {
        }

        /// <summary>
        /// A category is linked to a bidding once.
        /// </summary>
        public override Task<BiddingCategory<Guid>> Add(AuditLog auditLog, BiddingCategory<Guid> entity)
        {
            if (Store.All<BiddingCategory<Guid>>().Any(r => r.Bidding?.BiddingID == entity.Bidding?.BiddingID && r.Category?.CategoryID == entity.Category?.CategoryID))
                throw Store.Fault("La categoría ya está agregada");
            return base.Add(auditLog, entity);
        }

        /// <summary>
        /// The category links of one bidding.
        /// </summary>
        public Task<GridResult<BiddingCategory<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null)
        {
            return Task.FromResult(Store.Grid(Store.All<BiddingCategory<Guid>>().Where(r => r.Bidding?.BiddingID == Id), options));
        }
    }
}
