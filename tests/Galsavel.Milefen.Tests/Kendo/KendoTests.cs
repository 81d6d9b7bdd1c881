/*
 * Tests the Kendo request binder and ToDataSourceResult together. Bind creates the binder named by
 * DataSourceRequestAttribute, feeds it a form plus a query string through a composite value
 * provider, and returns the bound DataSourceRequest. The tests check the parsed page, size, sorts
 * and filter tree, then run bound requests over four in-memory Rows to check filtering, sorting,
 * paging and totals. Filters use member~operator~value, with single-quoted strings (a quote is
 * escaped by doubling it), datetime'...' literals, parentheses and and/or. Malformed text must
 * raise FormatException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Kendo.Mvc;
using Kendo.Mvc.Extensions;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Primitives;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>The Kendo stand-in: the [DataSourceRequest] binder and ToDataSourceResult.</summary>
    public class KendoTests
    {
        public class City { public string Name { get; set; } }
        /// <summary>
        /// Holds one property of each value kind the binder parses: string, int, double, DateTime,
        /// bool, a nullable string, and a nested City for dotted member paths.
        /// </summary>
        public class Row
        {
            public string Name { get; set; }
            public int Qty { get; set; }
            public double Price { get; set; }
            public DateTime Date { get; set; }
            public bool Active { get; set; }
            public string Note { get; set; }
            public City City { get; set; }
        }

        /// <summary>
        /// The rows are chosen so that cases differ. Note is null, empty, and non-empty twice. One
        /// City is null, so City.Name paths must survive a null parent. Two rows share Qty 10 and
        /// two share the city "Bogotá". Name casing differs between rows to exercise
        /// case-insensitive matching.
        /// </summary>
        private static readonly Row[] Rows =
        {
            new Row { Name = "Ana", Qty = 5, Price = 9.5, Date = new DateTime(2018, 1, 1), Active = true, Note = null, City = new City { Name = "Bogotá" } },
            new Row { Name = "bob", Qty = 10, Price = 20, Date = new DateTime(2018, 2, 1), Active = false, Note = "", City = new City { Name = "Cali" } },
            new Row { Name = "Carla", Qty = 15, Price = 30.25, Date = new DateTime(2018, 3, 1), Active = true, Note = "x", City = null },
            new Row { Name = "Andrés", Qty = 10, Price = 5, Date = new DateTime(2018, 1, 15), Active = false, Note = "y", City = new City { Name = "Bogotá" } },
        };

        /// <summary>Runs the binder named by [DataSourceRequest] over a posted form and a query string.</summary>
        private static async Task<DataSourceRequest> Bind(IDictionary<string, string> form, string query = "")
        {
            // Creating the binder from the attribute's BinderType means these tests exercise
            // whatever binder the attribute names. That type needs a parameterless constructor.
            var binder = (IModelBinder)Activator.CreateInstance(new DataSourceRequestAttribute().BinderType);
            var context = new DefaultModelBindingContext
            {
                ValueProvider = new CompositeValueProvider
                {
                    new FormValueProvider(BindingSource.Form, new FormCollection(form.ToDictionary(p => p.Key, p => new StringValues(p.Value))), CultureInfo.InvariantCulture),
                    new QueryStringValueProvider(BindingSource.Query, new QueryCollection(QueryHelpers.ParseQuery(query)), CultureInfo.InvariantCulture),
                }
            };
            await binder.BindModelAsync(context);
            // The binder must always set a model, even when no field is posted.
            Assert.True(context.Result.IsModelSet);
            return (DataSourceRequest)context.Result.Model;
        }

        /// <summary>
        /// Posts only a filter, so paging and sort fields are absent.
        /// </summary>
        private static Task<DataSourceRequest> BindFilter(string filter) => Bind(new Dictionary<string, string> { ["filter"] = filter });

        [Fact]
        public async Task Binder_ReadsPagingAndSortsFromFormAndQuery()
        {
            // Sort descriptors are separated by "~" and each is member-direction, so a dotted
            // member such as City.Name stays whole.
            var request = await Bind(new Dictionary<string, string> { ["page"] = "3", ["pageSize"] = "20", ["sort"] = "Name-asc~City.Name-desc" });
            Assert.Equal((3, 20), (request.Page, request.PageSize));
            Assert.Equal(new[] { ("Name", ListSortDirection.Ascending), ("City.Name", ListSortDirection.Descending) },
                request.Sorts.Select(s => (s.Member, s.SortDirection)));
            Assert.Empty(request.Filters);

            // With an empty form, the values are read from the query string alone.
            request = await Bind(new Dictionary<string, string>(), "page=2&pageSize=5&filter=Qty~eq~1");
            Assert.Equal((2, 5, 1), (request.Page, request.PageSize, request.Filters.Count));
        }

        /// <summary>
        /// Quoted text parses as a string with '' unescaped and with "~" or brackets inside the
        /// quotes kept literal. Bare integers parse as int, even for the double Price member, and
        /// decimals parse as double. true and false parse as bool, and datetime'...' parses as a
        /// DateTime. isnull, isnotnull and isnotempty leave Value null whether or not a value
        /// follows. isempty with '' keeps an empty string.
        /// </summary>
        [Theory]
        [InlineData("Name~contains~'O''Brien'", "Name", FilterOperator.Contains, typeof(string), "O'Brien")]
        [InlineData("Name~doesnotcontain~'a~b (c)'", "Name", FilterOperator.DoesNotContain, typeof(string), "a~b (c)")]
        [InlineData("Name~startswith~'ab'", "Name", FilterOperator.StartsWith, typeof(string), "ab")]
        [InlineData("Name~endswith~''", "Name", FilterOperator.EndsWith, typeof(string), "")]
        [InlineData("Qty~eq~-5", "Qty", FilterOperator.IsEqualTo, typeof(int), "-5")]
        [InlineData("Qty~neq~7", "Qty", FilterOperator.IsNotEqualTo, typeof(int), "7")]
        [InlineData("Price~lt~10.5", "Price", FilterOperator.IsLessThan, typeof(double), "10.5")]
        [InlineData("Price~lte~3", "Price", FilterOperator.IsLessThanOrEqualTo, typeof(int), "3")]
        [InlineData("Active~gt~true", "Active", FilterOperator.IsGreaterThan, typeof(bool), "True")]
        [InlineData("Active~gte~false", "Active", FilterOperator.IsGreaterThanOrEqualTo, typeof(bool), "False")]
        [InlineData("Date~eq~datetime'2018-01-05T00:00:00'", "Date", FilterOperator.IsEqualTo, typeof(DateTime), "01/05/2018 00:00:00")]
        [InlineData("City.Name~isnull~null", "City.Name", FilterOperator.IsNull, null, "")]
        [InlineData("Note~isnotnull", "Note", FilterOperator.IsNotNull, null, "")]
        [InlineData("Note~isempty~''", "Note", FilterOperator.IsEmpty, typeof(string), "")]
        [InlineData("Note~isnotempty", "Note", FilterOperator.IsNotEmpty, null, "")]
        public async Task Binder_ParsesEachOperatorAndValueKind(string filter, string member, FilterOperator op, Type type, string text)
        {
            var leaf = Assert.IsType<FilterDescriptor>(Assert.Single((await BindFilter(filter)).Filters));
            Assert.Equal((member, op, type), (leaf.Member, leaf.Operator, leaf.Value?.GetType()));
            // Invariant culture prints the date month first, so 5 January 2018 at midnight gives
            // "01/05/2018 00:00:00".
            Assert.Equal(text, Convert.ToString(leaf.Value, CultureInfo.InvariantCulture) ?? "");
        }

        [Fact]
        public async Task Binder_BuildsGroupsFromParenthesesWithAndBeforeOr()
        {
            // A top-level "and" becomes the request's list; a bracketed "or" stays one group.
            var filters = (await BindFilter("(A~eq~1~or~B~eq~'x')~and~C~startswith~'y'")).Filters;
            Assert.Equal(2, filters.Count);
            var group = Assert.IsType<CompositeFilterDescriptor>(filters[0]);
            Assert.Equal(FilterCompositionLogicalOperator.Or, group.LogicalOperator);
            Assert.Equal(new[] { "A", "B" }, group.FilterDescriptors.Cast<FilterDescriptor>().Select(f => f.Member));
            Assert.Equal("C", Assert.IsType<FilterDescriptor>(filters[1]).Member);

            // Without brackets "and" binds tighter than "or", so the text reads as A or (B and C).
            // The result is one Or group whose second item is an And of B and C. The doubled
            // brackets around C add no extra level.
            var or = Assert.IsType<CompositeFilterDescriptor>(Assert.Single((await BindFilter("A~eq~1~or~B~eq~2~and~((C~eq~3))")).Filters));
            Assert.Equal(FilterCompositionLogicalOperator.Or, or.LogicalOperator);
            var and = Assert.IsType<CompositeFilterDescriptor>(or.FilterDescriptors[1]);
            Assert.Equal((FilterCompositionLogicalOperator.And, "B,C"),
                (and.LogicalOperator, string.Join(",", and.FilterDescriptors.Cast<FilterDescriptor>().Select(f => f.Member))));
        }

        /// <summary>
        /// Each case fails for a different reason: an unknown operator, an unclosed quote, an
        /// unclosed bracket, a trailing "and", and an unquoted word used as a value.
        /// </summary>
        [Theory]
        [InlineData("Name~like~'x'")]
        [InlineData("Name~eq~'x")]
        [InlineData("(A~eq~1")]
        [InlineData("A~eq~1~and~")]
        [InlineData("Name~eq~abc")]
        public async Task Binder_RejectsMalformedFilters(string filter)
        {
            await Assert.ThrowsAsync<FormatException>(() => BindFilter(filter));
        }

        /// <summary>
        /// Expected names follow the order of Rows, so with no sort the input order is kept. String
        /// operators ignore case, so 'AN' matches two rows and 'bogotá' matches "Bogotá". A quoted
        /// '15' is still compared as the int Qty. isnull matches only the null Note and isempty
        /// only the empty one. The row whose City is null is not matched by City.Name.
        /// </summary>
        [Theory]
        [InlineData("Name~contains~'AN'", "Ana,Andrés")]
        [InlineData("Name~startswith~'B'", "bob")]
        [InlineData("Name~endswith~'LA'", "Carla")]
        [InlineData("Name~doesnotcontain~'a'", "bob")]
        [InlineData("Name~neq~'ana'", "bob,Carla,Andrés")]
        [InlineData("Qty~eq~10", "bob,Andrés")]
        [InlineData("Qty~eq~'15'", "Carla")]
        [InlineData("Qty~gt~5", "bob,Carla,Andrés")]
        [InlineData("Qty~lte~10", "Ana,bob,Andrés")]
        [InlineData("Price~gte~20", "bob,Carla")]
        [InlineData("Price~lt~9.5", "Andrés")]
        [InlineData("Date~lt~datetime'2018-02-01T00:00:00'", "Ana,Andrés")]
        [InlineData("Active~eq~true", "Ana,Carla")]
        [InlineData("Note~isnull", "Ana")]
        [InlineData("Note~isnotnull", "bob,Carla,Andrés")]
        [InlineData("Note~isempty", "bob")]
        [InlineData("Note~isnotempty", "Ana,Carla,Andrés")]
        [InlineData("City.Name~eq~'bogotá'", "Ana,Andrés")]
        [InlineData("(Qty~eq~5~or~Qty~eq~15)~and~Active~eq~true", "Ana,Carla")]
        [InlineData("Qty~eq~5~or~Name~startswith~'b'", "Ana,bob")]
        [InlineData("Active~eq~false~and~Qty~eq~10", "bob,Andrés")]
        public async Task ToDataSourceResult_AppliesFilters(string filter, string expected)
        {
            var result = Rows.ToDataSourceResult(await BindFilter(filter));
            Assert.Equal(expected, string.Join(",", result.Data.Cast<Row>().Select(r => r.Name)));
            // With no paging, Total equals the number of matching rows.
            Assert.Equal(expected.Split(',').Length, result.Total);
        }

        /// <summary>
        /// Case 1: Qty descending puts the Qty-15 row first, then the two Qty-10 rows by name, then
        /// the Qty-5 row; page 2 of size 2 is the last two rows, and the total is 4. Case 2: the
        /// filter leaves three rows, and the null City sorts before "Bogotá" and "Cali", so page 1
        /// shows the null-city row and the Bogotá row. Case 3: size 0 turns paging off. Case 4:
        /// page 3 of size 3 skips 6 of 4 rows, so Data is empty while Total stays 4.
        /// </summary>
        [Theory]
        [InlineData("", "Qty-desc~Name-asc", 2, 2, "bob,Ana", 4)]
        [InlineData("Qty~gte~10", "City.Name-asc", 1, 2, "Carla,Andrés", 3)]
        [InlineData("", "Date-asc", 1, 0, "Ana,Andrés,bob,Carla", 4)]
        [InlineData("", "", 3, 3, "", 4)]
        public async Task ToDataSourceResult_SortsThenPagesAndCountsBeforePaging(string filter, string sort, int page, int size, string expected, int total)
        {
            var request = await Bind(new Dictionary<string, string> { ["filter"] = filter, ["sort"] = sort, ["page"] = $"{page}", ["pageSize"] = $"{size}" });
            // Uses the async variant, which has the same result shape.
            var result = await Rows.ToDataSourceResultAsync(request);
            Assert.Equal(expected, string.Join(",", result.Data.Cast<Row>().Select(r => r.Name)));
            Assert.Equal(total, result.Total);
        }
    }
}
