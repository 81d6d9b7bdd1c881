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
