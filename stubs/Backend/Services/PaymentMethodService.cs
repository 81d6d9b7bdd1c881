// Stand-in for the maker's backend: the IPaymentMethodService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class PaymentMethodService : CrudService<PaymentMethod<Guid>>, IPaymentMethodService
    {
        public PaymentMethodService(Store store) : base(store)
        {
        }
    }
}
