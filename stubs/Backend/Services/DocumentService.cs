// Stand-in for the maker's backend: the IDocumentService WCF service, over the in-memory store.
using System;
using System.Threading.Tasks;
using Galsavel.Milefen.Core.Domain.IFF;
using Galsavel.Milefen.UI.Services.Contracts;

namespace Galsavel.Milefen.Backend.Services
{
    public class DocumentService : CrudService<Document<Guid>>, IDocumentService
    {
        public DocumentService(Store store) : base(store)
        {
        }

        /// <summary>
        /// An id with no document gives an empty one, which the edit form opens for a new document.
        /// </summary>
        public new Task<Document<Guid>> Get(Guid Id)
        {
            return Task.FromResult(Store.Get<Document<Guid>>(Id) ?? new Document<Guid>());
        }
    }
}
