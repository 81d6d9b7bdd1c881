using System.Collections.Generic;

namespace Galsavel.Milefen.Core.Infrastructure
{
    /// <summary>
    /// What a grid asks the backend for: the columns, one page, the sort order and the filters.
    /// </summary>
    public class GridOptions
    {
        public List<string> GridColumns { get; set; }
        public Paging Paging { get; set; }
        public bool HasPaging { get; set; }
        public bool HasSort { get; set; }
        public List<Sort> Sorts { get; set; }
        public bool HasFilters { get; set; }
        public List<Filter> Filters { get; set; }
    }

    public class Paging
    {
        public int Size { get; set; }
        public int Page { get; set; }
    }

    public enum OrderOption
    {
        Ascending = 0,
        Descending = 1
    }

    public class Sort
    {
        public string Field { get; set; }
        public OrderOption OrderBy { get; set; }
    }

    public class Filter
    {
        public bool IsString { get; set; }
        public bool IsBoolean { get; set; }
        public bool IsDate { get; set; }
        public FilterDetail FilterDetail { get; set; }
    }

    public class FilterDetail
    {
        public string Field { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// One page of rows and the count of all rows that passed the filters.
    /// </summary>
    public class GridResult<T>
    {
        public IEnumerable<T> Data { get; set; }
        public int Total { get; set; }
    }
}
