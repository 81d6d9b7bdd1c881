using System.Collections.Generic;

namespace Galsavel.Milefen.Core.Infrastructure
{
    public enum QueryOptions
    {
        And = 0,
        Or = 1,
        Aendindg = 2,
        Descending = 3
    }

    public class QueryValues
    {
        public string Field { get; set; }
        public string Value { get; set; }
        public QueryOptions Option { get; set; }
    }

    /// <summary>
    /// Filters, sort and page of a query, in the form the backend's stored queries take.
    /// </summary>
    public class QueryDefinition
    {
        public List<QueryValues> QueryData { get; set; } = new List<QueryValues>();
        public List<QueryValues> SortData { get; set; } = new List<QueryValues>();
        public int Page { get; set; }
        public int PageSize { get; set; }
    }
}
