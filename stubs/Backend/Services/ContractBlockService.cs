// Stand-in for the maker's backend: the IContractBlockService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class ContractBlockService : CrudService<ContractBlock<Guid>>, IContractBlockService
    {
        public ContractBlockService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The blocks that link a contract to the extra contracts generated from it for one
        /// product.
        /// </summary>
        public Task<GridResult<ContractBlock<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid ContractID, Guid ProductID, string Value, GridOptions options = null)
        {
            var rows = Store.All<ContractBlock<Guid>>()
                .Where(b => b.ContractParent?.ContractID == ContractID && b.Contract?.ProductID == ProductID);
            return Task.FromResult(Store.Grid(rows, options));
        }
    }
}
