// Stand-in for the maker's backend: the ICompanySupplierService WCF service, over the in-memory store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;
using Newtonsoft.Json;

namespace Galsavel.Milefen.Backend.Services
{
    public class CompanySupplierService : CrudService<CompanySupplier<Guid>>, ICompanySupplierService
    {
        public CompanySupplierService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The company's suppliers that are approved (CompanySupplierState true) or pending
        /// (false); state true keeps only the active suppliers.
        /// </summary>
        public Task<GridResult<CompanySupplier<Guid>>> GetCompanySupplierByState(AuditLog auditLog, bool CompanySupplierState, GridOptions options, bool state)
        {
            var rows = Store.All<CompanySupplier<Guid>>()
                .Where(c => c.CompanySupplierState == CompanySupplierState && c.Supplier != null)
                .Where(c => !state || c.Supplier.IsActive);
            return Task.FromResult(Store.Grid(rows, options));
        }

        /// <summary>
        /// The approved, active suppliers that supply a category of the bidding ("Edit", "Public":
        /// its stored categories; "BiddingCategory": the user's drafted ones). With no category,
        /// every approved, active supplier.
        /// </summary>
        public Task<GridResult<CompanySupplier<Guid>>> GetSupplierActiveByCategory(AuditLog auditLog, Guid UserID, Guid BiddingID, string Value)
        {
            var categories = Value == "BiddingCategory"
                ? Store.All<BiddingWorkData<Guid>>().Where(w => w.BiddingWorkDataUserID == UserID && w.BiddingWorkDataEntity == "BiddingCategory")
                    .SelectMany(w => JsonConvert.DeserializeObject<List<BiddingCategory<Guid>>>(w.BiddingWorkDataValue) ?? new List<BiddingCategory<Guid>>()).Select(c => c.Category?.CategoryID).ToList()
                : Store.All<BiddingCategory<Guid>>().Where(c => c.Bidding?.BiddingID == BiddingID).Select(c => c.Category?.CategoryID).ToList();
            var supplying = Store.All<SupplierCategory<Guid>>().Where(c => categories.Contains(c.Category?.CategoryID)).Select(c => c.Supplier?.SupplierID).ToList();
            var rows = Store.All<CompanySupplier<Guid>>()
                .Where(c => c.CompanySupplierState && c.Supplier != null && c.Supplier.IsActive)
                .Where(c => categories.Count == 0 || supplying.Contains(c.Supplier.SupplierID));
            return Task.FromResult(Store.Grid(rows, null));
        }
    }
}
