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
