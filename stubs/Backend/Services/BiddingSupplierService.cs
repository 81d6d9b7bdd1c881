// Stand-in for the maker's backend: the IBiddingSupplierService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class BiddingSupplierService : CrudService<BiddingSupplier<Guid>>, IBiddingSupplierService
    {
        public BiddingSupplierService(Store store) : base(store)
        {
        }

        /// <summary>
        /// A supplier is linked to a bidding once.
        /// </summary>
        public override Task<BiddingSupplier<Guid>> Add(AuditLog auditLog, BiddingSupplier<Guid> entity)
        {
            if (Store.All<BiddingSupplier<Guid>>().Any(r => r.Bidding?.BiddingID == entity.Bidding?.BiddingID && r.Supplier?.SupplierID == entity.Supplier?.SupplierID))
                throw Store.Fault("El proveedor ya está agregado");
            return base.Add(auditLog, entity);
        }

        /// <summary>
        /// The suppliers invited to a bidding.
        /// </summary>
        public Task<GridResult<BiddingSupplier<Guid>>> GetListById(AuditLog auditLog, Guid Id)
        {
            return Task.FromResult(Store.Grid(Store.All<BiddingSupplier<Guid>>().Where(r => r.Bidding?.BiddingID == Id), null));
        }

        /// <summary>
        /// The supplier links of one bidding.
        /// </summary>
        public Task<GridResult<BiddingSupplier<Guid>>> GetListByIdOptionTwo(AuditLog auditLog, Guid Id, GridOptions options = null)
        {
            return Task.FromResult(Store.Grid(Store.All<BiddingSupplier<Guid>>().Where(r => r.Bidding?.BiddingID == Id), options));
        }
    }
}
