using System;

namespace Galsavel.Milefen.Core.Domain.Concurrence
{
    /// <summary>
    /// Lock a user holds on a document while editing it; DocumentMaster and DocumentDetail describe the
    /// locked document for the grid.
    /// </summary>
    public class Concurrence<T>
    {
        public virtual T ConcurrenceID { get; set; }
        public virtual DateTime ConcurrenceDate { get; set; }
        public virtual Guid ConcurrenceDocumentID { get; set; }
        public virtual bool ConcurrenceLock { get; set; }
        public virtual ConcurrenceUser<T> ConcurrenceUser { get; set; }
        public virtual IFF.DocumentType<T> DocumentType { get; set; }
        public virtual string DocumentMaster { get; set; }
        public virtual string DocumentDetail { get; set; }
    }
}
