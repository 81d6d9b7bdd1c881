namespace Galsavel.Milefen.Core.Domain.IFF
{
    /// <summary>
    /// Document of the document catalogue, with its template file.
    /// </summary>
    public class Document<T>
    {
        public virtual T DocumentID { get; set; }
        public virtual string DocumentName { get; set; }
        public virtual string TemplatePath { get; set; }
        public virtual bool HasTemplate { get; set; }
        public virtual string FileName { get; set; }
    }
}
