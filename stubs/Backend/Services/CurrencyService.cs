// Stand-in for the maker's backend: the ICurrencyService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class CurrencyService : CrudService<Currency<Guid>>, ICurrencyService
    {
        public CurrencyService(Store store) : base(store)
        {
        }
    }
}
