// Stand-in for the maker's backend: the IDocumentTypeService WCF service, over the in-memory store.
using System;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class DocumentTypeService : CrudService<DocumentType<Guid>>, IDocumentTypeService
    {
        public DocumentTypeService(Store store) : base(store)
        {
        }
    }
}
