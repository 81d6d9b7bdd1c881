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
