// Stand-in for the maker's backend: the IContractCustomerService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Domain.Customer;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class ContractCustomerService : IContractCustomerService
    {
        private readonly Store _store;

        public ContractCustomerService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// The customers of a contract: those of the bidding it was made from.
        /// </summary>
        public Task<GridResult<Customer<Guid>>> GetListParent(AuditLog auditLog, Guid ContractID, GridOptions options = null)
        {
            var bidding = _store.Get<Contract<Guid>>(ContractID)?.Bidding?.BiddingID;
            var rows = _store.All<BiddingCustomer<Guid>>()
                .Where(c => bidding != null && c.Bidding?.BiddingID == bidding && c.Customer != null)
                .Select(c => c.Customer);
            return Task.FromResult(Store.Grid(rows, options));
        }
    }
}
