// Stand-in for the maker's backend: the IPurchasePlanningProductService WCF service, over the in-memory store.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Product;
using Galsavel.Milefen.Core.Domain.PurchasePlanning;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    /// <summary>
    /// The products of the purchase plans, read from and removed from the plan rows that hold them.
    /// </summary>
    public class PurchasePlanningProductService : IPurchasePlanningProductService
    {
        private readonly Store _store;

        public PurchasePlanningProductService(Store store)
        {
            _store = store;
        }

        /// <summary>
        /// Products of the plans filtered by the query's fields (PurchasePlanningID picks one plan;
        /// other fields match a product member by containment), one page when PageSize is set.
        /// </summary>
        public Task<GridResult<PurchasePlanningProduct<Guid>>> GetListPagingQuery(AuditLog auditLog, QueryDefinition query, GridOptions options = null)
        {
            var data = query?.QueryData ?? new List<QueryValues>();
            var planID = data.FirstOrDefault(q => q.Field == "PurchasePlanningID")?.Value;
            var plans = _store.All<PurchasePlanning<Guid>>().Where(p => planID == null || p.PurchasePlanningID.ToString().Equals(planID, StringComparison.OrdinalIgnoreCase));
            var rows = Products(plans);
            return Task.FromResult(Store.Grid(rows, HistoricalConsumptionService.Options(query, data.Where(q => q.Field != "PurchasePlanningID"))));
        }

        public Task<GridResult<PurchasePlanningProduct<Guid>>> GetList(AuditLog auditLog, GridOptions options)
        {
            return Task.FromResult(Store.Grid(Products(_store.All<PurchasePlanning<Guid>>()), options));
        }

        /// <summary>
        /// Removes the product from the plan that holds it.
        /// </summary>
        public Task Delete(AuditLog auditLog, PurchasePlanningProduct<Guid> entity)
        {
            var plan = _store.All<PurchasePlanning<Guid>>().FirstOrDefault(p => (p.ListPurchasePlanningProduct ?? new List<PurchasePlanningProduct<Guid>>()).Any(i => i.PurchasePlanningProductID == entity.PurchasePlanningProductID))
                ?? throw Store.Fault("PurchasePlanningProduct no existe");
            plan.ListPurchasePlanningProduct.RemoveAll(i => i.PurchasePlanningProductID == entity.PurchasePlanningProductID);
            _store.Update(plan);
            return Task.CompletedTask;
        }

        private List<PurchasePlanningProduct<Guid>> Products(IEnumerable<PurchasePlanning<Guid>> plans)
        {
            var products = _store.All<Product<Guid>>();
            var rows = plans.SelectMany(p => p.ListPurchasePlanningProduct ?? new List<PurchasePlanningProduct<Guid>>()).ToList();
            foreach (var row in rows)
            {
                row.Product = products.FirstOrDefault(p => p.ProductID == row.Product?.ProductID) ?? row.Product;
            }
            return rows;
        }
    }
}
