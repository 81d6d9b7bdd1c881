/*
 * Checks how GridInfraestructure.CreateOptionsFromRequest turns a Kendo DataSourceRequest into
 * GridOptions. Each leaf filter becomes a Filter whose type flag and text depend on the runtime
 * type of its value. Nested composite filters are flattened into one list, and sorts, paging and
 * column names are copied across. Member paths keep only their last segment, and requests that are
 * absent or empty switch the Has* flags off. Requests are built in code, so no web host is
 * involved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Galsavel.Milefen.Core.Infrastructure;
using Galsavel.Milefen.UI.WebAdmin.Infraestructure;
using Kendo.Mvc;
using Kendo.Mvc.UI;
using Xunit;

namespace Galsavel.Milefen.Tests
{
    /// <summary>GridInfraestructure.CreateOptionsFromRequest: a Kendo request turned into the GridOptions the services take.</summary>
    public class GridInfraestructureTests
    {
        /// <summary>
        /// The operator is fixed to IsEqualTo, so a case varies only the member and the value.
        /// </summary>
        private static FilterDescriptor Leaf(string member, object value) => new FilterDescriptor { Member = member, Operator = FilterOperator.IsEqualTo, Value = value };

        /// <summary>
        /// Folds the three flags into one label so a case can compare it inside a tuple. Date is
        /// checked first, then Boolean, then String, and "None" means no flag is set.
        /// </summary>
        private static string Kind(Filter f) => f.IsDate ? "Date" : f.IsBoolean ? "Boolean" : f.IsString ? "String" : "None";

        /// <summary>
        /// Ints and doubles are flagged String as well. Booleans become "1" or "0". A date prints
        /// month first, so 5 March 2018 gives "03/05/2018".
        /// </summary>
        public static TheoryData<object, string, string> Values => new TheoryData<object, string, string>
        {
            { "abc", "String", "abc" },
            { 42, "String", "42" },
            { 100.49, "String", "100.49" },
            { true, "Boolean", "1" },
            { false, "Boolean", "0" },
            { new DateTime(2018, 3, 5), "Date", "03/05/2018" },
        };

        [Theory]
        [MemberData(nameof(Values))]
        public void EachValueTypeGivesItsFlagAndText(object value, string kind, string text)
        {
            // The site runs in es-CO, where a double prints with a decimal comma.
            var culture = CultureInfo.CurrentCulture;
            // Under es-CO the double must still come out as "100.49", so the conversion cannot
            // follow the current culture. The finally block puts back the caller's culture so
            // later tests on this thread are unaffected.
            CultureInfo.CurrentCulture = new CultureInfo("es-CO");
            try
            {
                var request = new DataSourceRequest();
                request.Filters.Add(Leaf("Customer.Address.City", value));
                var filter = Assert.Single(new GridInfraestructure().CreateOptionsFromRequest(request).Filters);
                // "Customer.Address.City" comes back as "City", because only the last path segment
                // is kept.
                Assert.Equal((kind, "City", text), (Kind(filter), filter.FilterDetail.Field, filter.FilterDetail.Value));
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void CopiesPagingAndSortsAndFlattensCompositeFilters()
        {
            var request = new DataSourceRequest { Page = 2, PageSize = 10 };
            request.Sorts.Add(new SortDescriptor { Member = "A.B.C", SortDirection = ListSortDirection.Ascending });
            request.Sorts.Add(new SortDescriptor { Member = "Name", SortDirection = ListSortDirection.Descending });
            var or = new CompositeFilterDescriptor { LogicalOperator = FilterCompositionLogicalOperator.Or };
            or.FilterDescriptors.Add(Leaf("X.Y", "a"));
            or.FilterDescriptors.Add(new CompositeFilterDescriptor { FilterDescriptors = { Leaf("Z", 1) } });
            request.Filters.Add(or);
            request.Filters.Add(Leaf("W", true));

            // The optional list of column names is passed straight through to GridColumns.
            var grid = new GridInfraestructure().CreateOptionsFromRequest(request, new List<string> { "Name" });

            Assert.Equal(new[] { "Name" }, grid.GridColumns);
            Assert.Equal((2, 10), (grid.Paging.Page, grid.Paging.Size));
            Assert.True(grid.HasSort);
            // "A.B.C" becomes ("C", Ascending), the same last-segment rule as filters, and
            // ListSortDirection maps onto OrderOption.
            Assert.Equal(new[] { ("C", OrderOption.Ascending), ("Name", OrderOption.Descending) }, grid.Sorts.Select(s => (s.Field, s.OrderBy)));
            Assert.True(grid.HasFilters);
            // The Or group's leaf, the inner group's leaf and the top-level leaf come out
            // depth-first. The And/Or structure is dropped.
            Assert.Equal(new[] { "Y", "Z", "W" }, grid.Filters.Select(f => f.FilterDetail.Field));
        }

        [Fact]
        public void NullOrEmptyRequestTurnsFeaturesOff()
        {
            // The request parameter has a default, so the call works with no argument, and all
            // three features are reported off.
            var none = new GridInfraestructure().CreateOptionsFromRequest();
            Assert.False(none.HasFilters || none.HasPaging || none.HasSort);

            // For a request that exists but is empty, only filters and sort are asserted here.
            var empty = new GridInfraestructure().CreateOptionsFromRequest(new DataSourceRequest());
            Assert.False(empty.HasFilters || empty.HasSort);

            var isNull = new DataSourceRequest();
            isNull.Filters.Add(new FilterDescriptor { Member = "Name", Operator = FilterOperator.IsNull });
            // IsNull carries no value, so a Filter is still produced but its FilterDetail is null.
            Assert.Null(Assert.Single(new GridInfraestructure().CreateOptionsFromRequest(isNull).Filters).FilterDetail);
        }
    }
}
