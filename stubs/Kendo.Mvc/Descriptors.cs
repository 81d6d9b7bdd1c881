// Stand-in for Telerik's Kendo.Mvc server library: the filter and sort descriptors a grid request carries.
using System.Collections.Generic;

namespace Kendo.Mvc
{
    public enum ListSortDirection { Ascending, Descending }

    public enum FilterOperator
    {
        IsEqualTo, IsNotEqualTo, IsLessThan, IsLessThanOrEqualTo, IsGreaterThan, IsGreaterThanOrEqualTo,
        StartsWith, EndsWith, Contains, DoesNotContain, IsNull, IsNotNull, IsEmpty, IsNotEmpty
    }

    public enum FilterCompositionLogicalOperator { And, Or }

    /// <summary>A leaf filter or a group of filters.</summary>
    public interface IFilterDescriptor { }

    /// <summary>One condition on a member (a property name or a dotted path such as "City.Name").</summary>
    public class FilterDescriptor : IFilterDescriptor
    {
        public string Member { get; set; }
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }
    }

    /// <summary>A parenthesised group of filters joined by one logical operator.</summary>
    public class CompositeFilterDescriptor : IFilterDescriptor
    {
        public FilterCompositionLogicalOperator LogicalOperator { get; set; }
        public IList<IFilterDescriptor> FilterDescriptors { get; set; } = new List<IFilterDescriptor>();
    }

    public class SortDescriptor
    {
        public string Member { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }
}
