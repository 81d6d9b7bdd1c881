// Stand-in for the maker's backend: the ITypeSaleTaxService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class TypeSaleTaxService : CrudService<TypeSaleTax<Guid>>, ITypeSaleTaxService
    {
        public TypeSaleTaxService(Store store) : base(store)
        {
        }
    }
}
