using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class BiddingProductService : CrudService<BiddingProduct<Guid>>, IBiddingProductService
    {
        public BiddingProductService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The products of a bidding in SKU order.
        /// </summary>
        public Task<List<BiddingProduct<Guid>>> ObtenerPorBiddingOrder(AuditLog auditLog, Guid BiddingID)
        {
            return Task.FromResult(OfBidding(BiddingID).OrderBy(p => p.Product?.ProductSKU).ToList());
        }

        /// <summary>
        /// A simulated rehabilitation leaves the product as it is; only a known product is accepted.
        /// </summary>
        public Task UpdateSimulated(AuditLog auditLog, BiddingProduct<Guid> entity)
        {
            Stored(entity);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Rehabilitation: the product takes the effective wages offered.
        /// </summary>
        public Task UpdateOffered(AuditLog auditLog, BiddingProduct<Guid> entity)
        {
            var stored = Stored(entity);
            stored.BiddingProductEffectiveWages = entity.BiddingProductEffectiveWages;
            Store.Update(stored);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The products of a bidding: "Ofertados" those with an offer, "Sin Oferta" those without,
        /// any other value all of them.
        /// </summary>
        public Task<GridResult<BiddingProduct<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid BiddingID, Guid Id, string Value, GridOptions options = null)
        {
            var offered = Store.All<BiddinOfferSupplier<Guid>>().Select(o => o.BiddingProduct?.BiddingProductID).ToList();
            var rows = OfBidding(BiddingID);
            if (Value == "Ofertados") rows = rows.Where(p => offered.Contains(p.BiddingProductID));
            if (Value == "Sin Oferta") rows = rows.Where(p => !offered.Contains(p.BiddingProductID));
            return Task.FromResult(Store.Grid(rows, options));
        }

        public Task<GridResult<BiddingProduct<Guid>>> GetById(Guid Id, GridOptions options)
        {
            return Task.FromResult(Store.Grid(OfBidding(Id), options));
        }

        private IEnumerable<BiddingProduct<Guid>> OfBidding(Guid BiddingID)
        {
            return Store.All<BiddingProduct<Guid>>().Where(p => BiddingID == Guid.Empty || p.Bidding?.BiddingID == BiddingID);
        }

        private BiddingProduct<Guid> Stored(BiddingProduct<Guid> entity)
        {
            return Store.Get<BiddingProduct<Guid>>(entity.BiddingProductID) ?? throw Store.Fault("El producto no existe en la licitación");
        }
    }
}
