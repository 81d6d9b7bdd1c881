// Stand-in for the maker's backend: the IJoinContractService WCF service, over the in-memory store.
using System;
using System.Linq;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Audit;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class JoinContractService : CrudService<JoinContract<Guid>>, IJoinContractService
    {
        public JoinContractService(Store store) : base(store)
        {
        }

        /// <summary>
        /// Joins a contract to a principal one; a contract already joined to it is refused.
        /// </summary>
        public override Task<JoinContract<Guid>> Add(AuditLog auditLog, JoinContract<Guid> entity)
        {
            var join = entity.Contract_Join?.ContractID;
            if (Store.All<JoinContract<Guid>>().Any(j => j.Contract_Principal?.ContractID == entity.Contract_Principal?.ContractID && j.Contract_Join?.ContractID == join))
            {
                throw Store.Fault($"El contrato {entity.Contract_Join?.ContractName} ya está unido a este contrato");
            }
            return base.Add(auditLog, entity);
        }

        /// <summary>
        /// The contracts joined to a principal contract.
        /// </summary>
        public Task<GridResult<JoinContract<Guid>>> GetListParent(AuditLog auditLog, Guid ContractID, GridOptions options = null)
        {
            var rows = Store.All<JoinContract<Guid>>().Where(j => j.Contract_Principal?.ContractID == ContractID);
            return Task.FromResult(Store.Grid(rows, options));
        }

        /// <summary>
        /// The contracts of the same bidding that can still be joined to the principal one: not
        /// cancelled and not joined to any contract yet, as rows not saved (empty id).
        /// </summary>
        public Task<GridResult<JoinContract<Guid>>> GetListParent2(AuditLog auditLog, Guid BiddingID, Guid ContractID, string Value = null, GridOptions options = null)
        {
            var joined = Store.All<JoinContract<Guid>>().Select(j => j.Contract_Join?.ContractID).ToList();
            var rows = Store.All<Contract<Guid>>()
                .Where(c => c.Bidding?.BiddingID == BiddingID && c.ContractID != ContractID)
                .Where(c => !(c.ContractStatus?.ContractStatusCancel ?? false) && !joined.Contains(c.ContractID))
                .Select(c => new JoinContract<Guid> { Contract_Principal = new Contract<Guid> { ContractID = ContractID }, Contract_Join = c });
            return Task.FromResult(Store.Grid(rows, options));
        }
    }
}
