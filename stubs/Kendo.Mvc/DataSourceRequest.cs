// Stand-in for Telerik's Kendo.Mvc server library: the grid request, its [DataSourceRequest] binder and the grid result.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Kendo.Mvc.UI
{
    /// <summary>What a grid asks for: a page (1-based; PageSize 0 means all rows), sorts and filters.
    /// The filters in the list are joined by "and".</summary>
    public class DataSourceRequest
    {
        public int Page { get; set; } = 1;
        public int PageSize { get; set; }
        public IList<SortDescriptor> Sorts { get; set; } = new List<SortDescriptor>();
        public IList<IFilterDescriptor> Filters { get; set; } = new List<IFilterDescriptor>();
    }

    /// <summary>What a grid reads back: one page of rows and the row count after filtering.</summary>
    public class DataSourceResult
    {
        /// <summary>
        /// Kendo's DataSourceResult also has AggregateResults, which holds the grid's aggregate
        /// values; this stub has no such member, so no aggregates reach the grid.
        /// </summary>
        public IEnumerable Data { get; set; }
        public int Total { get; set; }
        /// <summary>Model-state errors by key, when the caller passed an invalid ModelState.</summary>
        public object Errors { get; set; }
    }

    /// <summary>Binds a DataSourceRequest parameter from the form or query fields page, pageSize, sort and filter.</summary>
    public class DataSourceRequestAttribute : ModelBinderAttribute
    {
        public DataSourceRequestAttribute() : base(typeof(DataSourceRequestModelBinder)) { }
    }

    public class DataSourceRequestModelBinder : IModelBinder
    {
        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            string Read(string key) => bindingContext.ValueProvider.GetValue(key).FirstValue;

            // Only the page, pageSize, sort and filter fields are read. Kendo's binder also reads
            // the group and aggregate fields into the request's Groups and Aggregates, which this
            // stub's DataSourceRequest does not have, so grouping and aggregates sent by a grid
            // are dropped.
            var request = new DataSourceRequest();
            if (int.TryParse(Read("page"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int page))
                request.Page = page;
            if (int.TryParse(Read("pageSize"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int pageSize))
                request.PageSize = pageSize;
            request.Sorts = RequestParser.ParseSorts(Read("sort"));
            request.Filters = RequestParser.ParseFilters(Read("filter"));

            bindingContext.Result = ModelBindingResult.Success(request);
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Reads the text forms of sort ("Name-asc~Date-desc") and filter
    /// ("(A~eq~1~or~B~eq~'x')~and~C~startswith~'y'"). "and" binds tighter than "or".
    /// </summary>
    internal static class RequestParser
    {
        public static IList<SortDescriptor> ParseSorts(string text)
        {
            var sorts = new List<SortDescriptor>();
            if (string.IsNullOrWhiteSpace(text)) return sorts;
            foreach (string part in text.Split('~', StringSplitOptions.RemoveEmptyEntries))
            {
                int dash = part.LastIndexOf('-');
                string direction = dash < 0 ? "asc" : part.Substring(dash + 1);
                sorts.Add(new SortDescriptor
                {
                    Member = dash < 0 ? part : part.Substring(0, dash),
                    SortDirection = direction.Equals("desc", StringComparison.OrdinalIgnoreCase)
                        ? ListSortDirection.Descending : ListSortDirection.Ascending
                });
            }
            return sorts;
        }

        public static IList<IFilterDescriptor> ParseFilters(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new List<IFilterDescriptor>();
            var parser = new FilterParser(text.Trim());
            IFilterDescriptor root = parser.ParseOr();
            if (parser.Position != parser.Text.Length)
                throw new FormatException($"Unexpected text at {parser.Position} in filter '{text}'.");
            // A top-level "and" is the request's own list; anything else is one entry.
            if (root is CompositeFilterDescriptor group && group.LogicalOperator == FilterCompositionLogicalOperator.And)
                return group.FilterDescriptors;
            return new List<IFilterDescriptor> { root };
        }

        private static readonly Dictionary<string, FilterOperator> Operators = new Dictionary<string, FilterOperator>(StringComparer.OrdinalIgnoreCase)
        {
            ["eq"] = FilterOperator.IsEqualTo, ["neq"] = FilterOperator.IsNotEqualTo,
            ["lt"] = FilterOperator.IsLessThan, ["lte"] = FilterOperator.IsLessThanOrEqualTo,
            ["gt"] = FilterOperator.IsGreaterThan, ["gte"] = FilterOperator.IsGreaterThanOrEqualTo,
            ["startswith"] = FilterOperator.StartsWith, ["endswith"] = FilterOperator.EndsWith,
            ["contains"] = FilterOperator.Contains, ["doesnotcontain"] = FilterOperator.DoesNotContain,
            ["isnull"] = FilterOperator.IsNull, ["isnotnull"] = FilterOperator.IsNotNull,
            ["isempty"] = FilterOperator.IsEmpty, ["isnotempty"] = FilterOperator.IsNotEmpty,
        };

        private class FilterParser
        {
            public readonly string Text;
            public int Position;
            public FilterParser(string text) { Text = text; }

            public IFilterDescriptor ParseOr() => ParseChain(FilterCompositionLogicalOperator.Or, "~or~", ParseAnd);
            private IFilterDescriptor ParseAnd() => ParseChain(FilterCompositionLogicalOperator.And, "~and~", ParsePrimary);

            private IFilterDescriptor ParseChain(FilterCompositionLogicalOperator logic, string separator, Func<IFilterDescriptor> next)
            {
                IFilterDescriptor first = next();
                if (!Accept(separator)) return first;
                var group = new CompositeFilterDescriptor { LogicalOperator = logic };
                group.FilterDescriptors.Add(first);
                do group.FilterDescriptors.Add(next()); while (Accept(separator));
                return group;
            }

            private IFilterDescriptor ParsePrimary()
            {
                if (Accept("("))
                {
                    IFilterDescriptor inner = ParseOr();
                    if (!Accept(")")) throw Error("')'");
                    return inner;
                }
                int start = Position;
                while (Position < Text.Length && Text[Position] != '~') Position++;
                string member = Text.Substring(start, Position - start).Trim();
                if (member.Length == 0 || !Accept("~")) throw Error("member~operator");
                start = Position;
                while (Position < Text.Length && char.IsLetter(Text[Position])) Position++;
                string name = Text.Substring(start, Position - start);
                if (!Operators.TryGetValue(name, out FilterOperator op)) throw Error("an operator");

                var filter = new FilterDescriptor { Member = member, Operator = op };
                bool unary = op == FilterOperator.IsNull || op == FilterOperator.IsNotNull
                          || op == FilterOperator.IsEmpty || op == FilterOperator.IsNotEmpty;
                // Unary operators may be followed by a value (usually null); others must be.
                if (!unary || (Peek("~") && StartsValue(Position + 1)))
                {
                    if (!Accept("~")) throw Error("'~' and a value");
                    filter.Value = ParseValue();
                }
                return filter;
            }

            private object ParseValue()
            {
                if (Accept("'")) return ReadQuoted();
                if (Accept("datetime'"))
                    return DateTime.Parse(ReadQuoted(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                int start = Position;
                while (Position < Text.Length && Text[Position] != '~' && Text[Position] != ')') Position++;
                string word = Text.Substring(start, Position - start).Trim();
                if (word == "null") return null;
                if (word == "true") return true;
                if (word == "false") return false;
                if (int.TryParse(word, NumberStyles.Integer, CultureInfo.InvariantCulture, out int whole)) return whole;
                if (double.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)) return number;
                Position = start;
                throw Error("a value");
            }

            private string ReadQuoted()
            {
                var text = new System.Text.StringBuilder();
                while (Position < Text.Length)
                {
                    char c = Text[Position++];
                    if (c != '\'') { text.Append(c); continue; }
                    if (Peek("'")) { text.Append('\''); Position++; continue; }
                    return text.ToString();
                }
                throw Error("a closing quote");
            }

            private bool StartsValue(int at)
            {
                string rest = Text.Substring(at);
                if (rest.StartsWith("'") || rest.StartsWith("datetime'")) return true;
                if (rest.Length > 0 && (char.IsDigit(rest[0]) || rest[0] == '-' || rest[0] == '.')) return true;
                foreach (string word in new[] { "null", "true", "false" })
                    if (rest.StartsWith(word) && (rest.Length == word.Length || rest[word.Length] == '~' || rest[word.Length] == ')'))
                        return true;
                return false;
            }

            private bool Peek(string token) => string.CompareOrdinal(Text, Position, token, 0, token.Length) == 0;

            private bool Accept(string token)
            {
                if (!Peek(token)) return false;
                Position += token.Length;
                return true;
            }

            private FormatException Error(string expected) =>
                new FormatException($"Expected {expected} at {Position} in filter '{Text}'.");
        }
    }
}
