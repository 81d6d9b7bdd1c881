// Stand-in for the maker's backend: the IContractProductService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class ContractProductService : CrudService<ContractProduct<Guid>>, IContractProductService
    {
        public ContractProductService(Store store) : base(store)
        {
        }

        /// <summary>
        /// The products of a contract.
        /// </summary>
        public Task<GridResult<ContractProduct<Guid>>> GetListParent(AuditLog auditLog, Guid ContractID, GridOptions options = null)
        {
            var rows = Store.All<ContractProduct<Guid>>().Where(p => p.Contract?.ContractID == ContractID);
            return Task.FromResult(Store.Grid(rows, options));
        }

        /// <summary>
        /// The products of a contract with a supplier; a product id as the value keeps that
        /// product only, any other value keeps them all. An empty supplier leaves that condition out.
        /// </summary>
        public Task<GridResult<ContractProduct<Guid>>> GetListByOtherValues(AuditLog auditLog, Guid SupplierID, Guid ContractID, string Value = null, GridOptions options = null)
        {
            var product = Guid.TryParse(Value, out var id) ? id : Guid.Empty;
            var rows = Store.All<ContractProduct<Guid>>()
                .Where(p => p.Contract?.ContractID == ContractID)
                .Where(p => SupplierID == Guid.Empty || p.Contract?.Supplier?.SupplierID == SupplierID || p.BiddingOfferSupplier?.BiddingSupplier?.Supplier?.SupplierID == SupplierID)
                .Where(p => product == Guid.Empty || p.Product?.ProductID == product);
            return Task.FromResult(Store.Grid(rows, options));
        }
    }
}
