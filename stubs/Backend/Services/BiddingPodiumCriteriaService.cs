// Stand-in for the maker's backend: the IBiddingPodiumCriteriaService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class BiddingPodiumCriteriaService : CrudService<BiddingPodiumCriteria<Guid>>, IBiddingPodiumCriteriaService
    {
        public BiddingPodiumCriteriaService(Store store) : base(store)
        {
        }

        /// <summary>
        /// A criterion is linked to a bidding once.
        /// </summary>
        public override Task<BiddingPodiumCriteria<Guid>> Add(AuditLog auditLog, BiddingPodiumCriteria<Guid> entity)
        {
            if (Store.All<BiddingPodiumCriteria<Guid>>().Any(r => r.Bidding?.BiddingID == entity.Bidding?.BiddingID && r.PodiumCriteria?.PodiumCriteriaID == entity.PodiumCriteria?.PodiumCriteriaID))
                throw Store.Fault("El criterio ya está agregado");
            return base.Add(auditLog, entity);
        }

        /// <summary>
        /// The podium criteria of a bidding.
        /// </summary>
        public Task<GridResult<BiddingPodiumCriteria<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null)
        {
            return Task.FromResult(Store.Grid(Store.All<BiddingPodiumCriteria<Guid>>().Where(r => r.Bidding?.BiddingID == Id), options));
        }
    }
}
