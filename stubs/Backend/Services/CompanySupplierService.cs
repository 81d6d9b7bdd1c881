using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Company;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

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
    }
}
