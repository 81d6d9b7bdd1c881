// Stand-in for the maker's backend: the IContractProductLockReasonService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class ContractProductLockReasonService : CrudService<ContractProductLockReason<Guid>>, IContractProductLockReasonService
    {
        public ContractProductLockReasonService(Store store) : base(store)
        {
        }
    }
}
