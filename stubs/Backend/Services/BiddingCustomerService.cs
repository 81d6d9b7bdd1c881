// Stand-in for the maker's backend: the IBiddingCustomerService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class BiddingCustomerService : CrudService<BiddingCustomer<Guid>>, IBiddingCustomerService
    {
        public BiddingCustomerService(Store store) : base(store)
        {
        }

        /// <summary>
        /// A customer is linked to a bidding once.
        /// </summary>
        public override Task<BiddingCustomer<Guid>> Add(AuditLog auditLog, BiddingCustomer<Guid> entity)
        {
            if (Store.All<BiddingCustomer<Guid>>().Any(r => r.Bidding?.BiddingID == entity.Bidding?.BiddingID && r.Customer?.CustomerID == entity.Customer?.CustomerID))
                throw Store.Fault("El cliente ya está agregado");
            return base.Add(auditLog, entity);
        }

        /// <summary>
        /// The customer links of one bidding.
        /// </summary>
        public Task<GridResult<BiddingCustomer<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null)
        {
            return Task.FromResult(Store.Grid(Store.All<BiddingCustomer<Guid>>().Where(r => r.Bidding?.BiddingID == Id), options));
        }
    }
}
