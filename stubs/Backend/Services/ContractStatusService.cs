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
