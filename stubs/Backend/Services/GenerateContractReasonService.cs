// Stand-in for the maker's backend: the IGenerateContractReasonService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class GenerateContractReasonService : CrudService<GenerateContractReason<Guid>>, IGenerateContractReasonService
    {
        public GenerateContractReasonService(Store store) : base(store)
        {
        }
    }
}
