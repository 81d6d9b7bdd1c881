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
