// Stand-in for the maker's backend: the IContractCategoryService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class ContractCategoryService : IContractCategoryService
    {
        private readonly Store _store;

        public ContractCategoryService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// The categories of a contract: those of the bidding it was made from.
        /// </summary>
        public Task<GridResult<Category<Guid>>> GetListParent(AuditLog auditLog, Guid ContractID, GridOptions options = null)
        {
            var bidding = _store.Get<Contract<Guid>>(ContractID)?.Bidding?.BiddingID;
            var rows = _store.All<BiddingCategory<Guid>>()
                .Where(c => bidding != null && c.Bidding?.BiddingID == bidding && c.Category != null)
                .Select(c => c.Category);
            return Task.FromResult(Store.Grid(rows, options));
        }
    }
}
