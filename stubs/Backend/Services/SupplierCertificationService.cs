// Stand-in for the maker's backend: the ISupplierCertificationService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.Supplier;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class SupplierCertificationService : CrudService<SupplierCertification<Guid>>, ISupplierCertificationService
    {
        public SupplierCertificationService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The certifications of one supplier.
        /// </summary>
        public Task<GridResult<SupplierCertification<Guid>>> GetListPaginadoById(Guid Id, GridOptions options)
        {
            return Task.FromResult(Store.Grid(Store.All<SupplierCertification<Guid>>().Where(c => c.Supplier?.SupplierID == Id), options));
        }
    }
}
