// Stand-in for the maker's backend: the IDashboardService WCF service, over the in-memory store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Domain.Bidding;
using Galsavel.Milefen.Core.Domain.Dashboard;
using Galsavel.Milefen.Core.Domain.PurchaseOrder;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class DashboardService : IDashboardService
    {
        private readonly Store _store;

        public DashboardService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// The chart's values counted over the store: biddings per category and per status,
        /// suppliers per category, purchase orders per supplier.
        /// </summary>
        public Task<GridResult<Dashboard<Guid>>> GetGraphic(AuditLog auditLog, GraficaDashboardAdmin grafica)
        {
            IEnumerable<Dashboard<Guid>> rows;
            switch (grafica)
            {
                case GraficaDashboardAdmin.BiddingsByCategory:
                    rows = Count(_store.All<BiddingCategory<Guid>>().Where(r => r.Category != null && r.Bidding != null),
                        r => r.Category.CategoryID, r => r.Category.CategoryName, r => r.Bidding.BiddingID);
                    break;
                case GraficaDashboardAdmin.BiddingsByEvaluationStatus:
                    rows = Count(_store.All<Bidding<Guid>>().Where(r => r.BiddingStatus != null),
                        r => r.BiddingStatus.BiddingStatusID, r => r.BiddingStatus.BiddingStatusName, r => r.BiddingID);
                    break;
                case GraficaDashboardAdmin.SuppliersByCategory:
                    rows = Count(_store.All<SupplierCategory<Guid>>().Where(r => r.Category != null && r.Supplier != null),
                        r => r.Category.CategoryID, r => r.Category.CategoryName, r => r.Supplier.SupplierID);
                    break;
                case GraficaDashboardAdmin.PurchaseOrdersBySupplier:
                    rows = Count(_store.All<PurchaseOrder<Guid>>().Where(r => r.Supplier != null),
                        r => r.Supplier.SupplierID, r => r.Supplier.SupplierName, r => r.PurchaseOrderID);
                    break;
                default:
                    throw Store.Fault("Gráfica no válida");
            }
            return Task.FromResult(Store.Grid(rows, null));
        }

        /// <summary>
        /// One value per group: the number of distinct items counted in it.
        /// </summary>
        private static IEnumerable<Dashboard<Guid>> Count<T>(IEnumerable<T> rows, Func<T, Guid> group, Func<T, string> name, Func<T, Guid> item)
        {
            return rows.GroupBy(group).Select(g => new Dashboard<Guid>
            {
                DashboardID = g.Key,
                DashboardName = name(g.First()),
                DashboardValue = g.Select(item).Distinct().Count()
            }).ToList();
        }
    }
}
