using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class BiddinOfferSupplierService : CrudService<BiddinOfferSupplier<Guid>>, IBiddinOfferSupplierService
    {
        public BiddinOfferSupplierService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The offers made for one product of a bidding. An offer with no award carries an empty
        /// award option (its callers test the option's id).
        /// </summary>
        public Task<GridResult<BiddinOfferSupplier<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingID, Guid ProductID, string Value = null, GridOptions options = null)
        {
            var rows = Offers(BiddingID, ProductID);
            rows.ForEach(o => o.AwardedOption = o.AwardedOption ?? new AwardedOption<Guid>());
            return Task.FromResult(Store.Grid(rows, options));
        }

        /// <summary>
        /// The offers for one product of a bidding that were not awarded: the suppliers an extra
        /// contract for that product can go to.
        /// </summary>
        public Task<GridResult<BiddinOfferSupplier<Guid>>> GetContractsExtraforCreate(AuditLog auditLog, Guid BiddingID, Guid ProductID, string Value)
        {
            var rows = Offers(BiddingID, ProductID).Where(o => (o.AwardedOption?.AwardedOptionID ?? Guid.Empty) == Guid.Empty);
            return Task.FromResult(Store.Grid(rows, null));
        }

        private List<BiddinOfferSupplier<Guid>> Offers(Guid BiddingID, Guid ProductID)
        {
            return Store.All<BiddinOfferSupplier<Guid>>()
                .Where(o => o.BiddingProduct?.Bidding?.BiddingID == BiddingID && o.BiddingProduct?.Product?.ProductID == ProductID)
                .ToList();
        }
    }
}
