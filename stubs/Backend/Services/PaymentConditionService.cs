// Stand-in for the maker's backend: the IPaymentConditionService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class PaymentConditionService : CrudService<PaymentCondition<Guid>>, IPaymentConditionService
    {
        public PaymentConditionService(Store store) : base(store)
        {
        }
    }
}
