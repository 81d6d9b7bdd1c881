// Stand-in for the maker's backend: the IContractStatusService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.Contract;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class ContractStatusService : CrudService<ContractStatus<Guid>>, IContractStatusService
    {
        public ContractStatusService(Store store) : base(store)
        {
        }
    }
}
