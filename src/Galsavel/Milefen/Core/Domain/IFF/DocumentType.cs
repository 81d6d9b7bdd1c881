namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Kind of document a concurrence lock is taken on.
    /// </summary>
    public class DocumentType<T>
    {
        public virtual T DocumentTypeID { get; set; }
        public virtual string DocumentTypeName { get; set; }
    }

    /// <summary>
    /// Names of the document types (DocumentTypeName) the code looks for.
    /// </summary>
    public enum DocumentType
    {
        Proceso = 0
    }
}
