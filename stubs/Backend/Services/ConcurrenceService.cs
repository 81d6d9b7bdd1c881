// Stand-in for the maker's backend: the IConcurrenceService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Concurrence;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class ConcurrenceService : CrudService<Concurrence<Guid>>, IConcurrenceService
    {
        public ConcurrenceService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The locks on the documents of one code (DocumentMaster). A lock on a bidding product
        /// takes the bidding's code as its master and the product's name as its detail.
        /// </summary>
        public Task<GridResult<Concurrence<Guid>>> GetByCode(AuditLog auditLog, string Code, GridOptions options = null)
        {
            var products = Store.All<BiddingProduct<Guid>>();
            var rows = Store.All<Concurrence<Guid>>().Select(c =>
            {
                var product = products.FirstOrDefault(p => p.BiddingProductID == c.ConcurrenceDocumentID);
                if (product != null)
                {
                    c.DocumentMaster = product.Bidding?.BiddingCode ?? c.DocumentMaster;
                    c.DocumentDetail = product.Product?.ProductName ?? c.DocumentDetail;
                }
                return c;
            }).Where(c => c.DocumentMaster == Code);
            return Task.FromResult(Store.Grid(rows, options));
        }

        /// <summary>
        /// The lock on a document; a new, empty one (no id) when nobody holds it.
        /// </summary>
        public Task<Concurrence<Guid>> GetByDocument(AuditLog auditLog, Guid DocumentID)
        {
            return Task.FromResult(Store.All<Concurrence<Guid>>().FirstOrDefault(c => c.ConcurrenceDocumentID == DocumentID && c.ConcurrenceLock) ?? new Concurrence<Guid>());
        }
    }
}
