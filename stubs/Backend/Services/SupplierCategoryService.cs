// Stand-in for the maker's backend: the ISupplierCategoryService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class SupplierCategoryService : CrudService<SupplierCategory<Guid>>, ISupplierCategoryService
    {
        public SupplierCategoryService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The categories of one supplier.
        /// </summary>
        public Task<GridResult<SupplierCategory<Guid>>> GetListPaginadoById(Guid Id, GridOptions options)
        {
            return Task.FromResult(Store.Grid(Store.All<SupplierCategory<Guid>>().Where(c => c.Supplier?.SupplierID == Id), options));
        }

        /// <summary>
        /// Adds the category to the supplier; a category the supplier already has is refused.
        /// </summary>
        public override Task<SupplierCategory<Guid>> Add(AuditLog auditLog, SupplierCategory<Guid> entity)
        {
            if (Store.All<SupplierCategory<Guid>>().Any(c => c.Supplier?.SupplierID == entity.Supplier?.SupplierID && c.Category?.CategoryID == entity.Category?.CategoryID))
            {
                throw Store.Fault("El proveedor ya tiene esta categoría");
            }
            return base.Add(auditLog, entity);
        }
    }
}
