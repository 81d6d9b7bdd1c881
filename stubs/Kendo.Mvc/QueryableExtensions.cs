// Stand-in for Telerik's Kendo.Mvc server library: ToDataSourceResult, which filters, sorts and pages rows in memory.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Kendo.Mvc.Extensions
{
    public static class QueryableExtensions
    {
        public static DataSourceResult ToDataSourceResult<T>(this IEnumerable<T> source, DataSourceRequest request)
            => ((IEnumerable)source).ToDataSourceResult(request);

        public static DataSourceResult ToDataSourceResult<T>(this IEnumerable<T> source, DataSourceRequest request, ModelStateDictionary modelState)
        {
            DataSourceResult result = source.ToDataSourceResult(request);
            if (modelState != null && !modelState.IsValid)
                result.Errors = modelState.Where(e => e.Value.Errors.Count > 0)
                    .ToDictionary(e => e.Key, e => e.Value.Errors.Select(x => x.ErrorMessage).ToArray());
            return result;
        }

        public static Task<DataSourceResult> ToDataSourceResultAsync<T>(this IEnumerable<T> source, DataSourceRequest request)
            => Task.FromResult(source.ToDataSourceResult(request));

        /// <summary>Runs the action on each item, in order.</summary>
        public static void Each<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source) action(item);
        }

        /// <summary>Filters (the request's list is joined by "and"), sorts, then cuts the page.
        /// A null request returns every row.</summary>
        public static DataSourceResult ToDataSourceResult(this IEnumerable source, DataSourceRequest request)
        {
            // Rows are filtered and sorted here in memory, by reflection on each object. Kendo's
            // ToDataSourceResult instead builds LINQ expressions over IQueryable, so a
            // database-backed source is filtered inside its query.
            IEnumerable<object> rows = (source ?? new object[0]).Cast<object>();
            if (request == null)
            {
                List<object> all = rows.ToList();
                return new DataSourceResult { Data = all, Total = all.Count };
            }

            foreach (IFilterDescriptor filter in request.Filters ?? new List<IFilterDescriptor>())
            {
                IFilterDescriptor current = filter;
                rows = rows.Where(row => Matches(row, current));
            }
            List<object> filtered = rows.ToList();

            IEnumerable<object> sorted = filtered;
            IOrderedEnumerable<object> ordered = null;
            foreach (SortDescriptor sort in request.Sorts ?? new List<SortDescriptor>())
            {
                Func<object, object> key = row => Read(row, sort.Member);
                bool descending = sort.SortDirection == ListSortDirection.Descending;
                ordered = ordered == null
                    ? (descending ? filtered.OrderByDescending(key, ValueComparer.Instance) : filtered.OrderBy(key, ValueComparer.Instance))
                    : (descending ? ordered.ThenByDescending(key, ValueComparer.Instance) : ordered.ThenBy(key, ValueComparer.Instance));
            }
            if (ordered != null) sorted = ordered;

            if (request.PageSize > 0)
                sorted = sorted.Skip((Math.Max(request.Page, 1) - 1) * request.PageSize).Take(request.PageSize);

            return new DataSourceResult { Data = sorted.ToList(), Total = filtered.Count };
        }

        private static bool Matches(object row, IFilterDescriptor descriptor)
        {
            if (descriptor is CompositeFilterDescriptor group)
                return group.LogicalOperator == FilterCompositionLogicalOperator.Or
                    ? group.FilterDescriptors.Any(d => Matches(row, d))
                    : group.FilterDescriptors.All(d => Matches(row, d));

            var filter = (FilterDescriptor)descriptor;
            object actual = Read(row, filter.Member, out Type memberType);
            switch (filter.Operator)
            {
                case FilterOperator.IsNull: return actual == null;
                case FilterOperator.IsNotNull: return actual != null;
                case FilterOperator.IsEmpty: return actual as string == "";
                case FilterOperator.IsNotEmpty: return actual as string != "";
            }

            if (filter.Operator == FilterOperator.Contains || filter.Operator == FilterOperator.DoesNotContain
                || filter.Operator == FilterOperator.StartsWith || filter.Operator == FilterOperator.EndsWith)
            {
                string text = Convert.ToString(actual, CultureInfo.InvariantCulture);
                string part = Convert.ToString(filter.Value, CultureInfo.InvariantCulture) ?? "";
                if (text == null) return filter.Operator == FilterOperator.DoesNotContain;
                switch (filter.Operator)
                {
                    case FilterOperator.Contains: return text.Contains(part, StringComparison.OrdinalIgnoreCase);
                    case FilterOperator.DoesNotContain: return !text.Contains(part, StringComparison.OrdinalIgnoreCase);
                    case FilterOperator.StartsWith: return text.StartsWith(part, StringComparison.OrdinalIgnoreCase);
                    default: return text.EndsWith(part, StringComparison.OrdinalIgnoreCase);
                }
            }

            object expected;
            try { expected = ConvertTo(filter.Value, memberType ?? filter.Value?.GetType()); }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return filter.Operator == FilterOperator.IsNotEqualTo;
            }

            if (actual == null || expected == null)
            {
                bool same = actual == null && expected == null;
                if (filter.Operator == FilterOperator.IsEqualTo) return same;
                if (filter.Operator == FilterOperator.IsNotEqualTo) return !same;
                return false;
            }

            int order = ValueComparer.Instance.Compare(actual, expected);
            switch (filter.Operator)
            {
                case FilterOperator.IsEqualTo: return order == 0;
                case FilterOperator.IsNotEqualTo: return order != 0;
                case FilterOperator.IsLessThan: return order < 0;
                case FilterOperator.IsLessThanOrEqualTo: return order <= 0;
                case FilterOperator.IsGreaterThan: return order > 0;
                default: return order >= 0;
            }
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null || type == null) return value;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsInstanceOfType(value)) return value;
            if (type.IsEnum)
                return value is string name ? Enum.Parse(type, name, true) : Enum.ToObject(type, value);
            if (type == typeof(Guid)) return Guid.Parse(value.ToString());
            if (type == typeof(DateTimeOffset)) return new DateTimeOffset(Convert.ToDateTime(value, CultureInfo.InvariantCulture));
            if (type == typeof(object)) return value;
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        private static object Read(object row, string path) => Read(row, path, out _);

        /// <summary>Follows a member path such as "City.GeographicalState.Name"; a null on the way gives null.
        /// memberType is the declared type of the last member, when it could be found.</summary>
        private static object Read(object row, string path, out Type memberType)
        {
            memberType = null;
            object current = row;
            foreach (string name in path.Split('.'))
            {
                if (current == null) return null;
                PropertyInfo property = FindProperty(current.GetType(), name);
                if (property == null)
                    throw new ArgumentException($"'{current.GetType().Name}' has no member '{name}' (filter or sort on '{path}').");
                memberType = property.PropertyType;
                current = property.GetValue(current);
            }
            return current;
        }

        private static readonly ConcurrentDictionary<(Type, string), PropertyInfo> Properties = new ConcurrentDictionary<(Type, string), PropertyInfo>();

        private static PropertyInfo FindProperty(Type type, string name) => Properties.GetOrAdd((type, name), key =>
        {
            PropertyInfo[] all = key.Item1.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            return all.FirstOrDefault(p => p.Name == key.Item2 && p.GetIndexParameters().Length == 0)
                ?? all.FirstOrDefault(p => string.Equals(p.Name, key.Item2, StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0);
        });

        /// <summary>Nulls first, strings without regard to case, everything else by its own IComparable.</summary>
        private class ValueComparer : IComparer<object>
        {
            public static readonly ValueComparer Instance = new ValueComparer();

            public int Compare(object x, object y)
            {
                if (x == null || y == null) return (x == null ? 0 : 1) - (y == null ? 0 : 1);
                if (x is string a && y is string b) return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
                if (x.GetType() != y.GetType() && x is IConvertible && y is IConvertible && IsNumber(x) && IsNumber(y))
                    return Convert.ToDouble(x, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(y, CultureInfo.InvariantCulture));
                return Comparer.Default.Compare(x, y);
            }

            private static bool IsNumber(object value) =>
                value is int || value is long || value is short || value is byte || value is double || value is float || value is decimal;
        }
    }
}
