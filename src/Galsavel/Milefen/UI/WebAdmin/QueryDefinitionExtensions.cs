using Kendo.Mvc;
using Kendo.Mvc.UI;
using System.Collections.Generic;
using Galsavel.Milefen.Core.Infrastructure;

namespace Galsavel.Milefen.UI.WebAdmin
{
    public static class QueryDefinitionExtensions
    {
       /// <summary>
       /// Copies Kendo grid filters, sorts and paging into the query definition. Page and PageSize
       /// are copied even without filters or sorts.
       /// </summary>
       public static QueryDefinition GetDataSourceRequestTelerik(this QueryDefinition definition,DataSourceRequest request)
        {
            if (request.Filters != null || request.Sorts != null)
            {
                if ((request.Filters != null && request.Filters.Count > 0) || (request.Sorts != null && request.Sorts.Count > 0))
                {
                    // Never changes, so every top-level simple filter is added with And.
                    bool isUnion = true;
                    //Recorro la lista de filtros
                    foreach (var filter in request.Filters ?? new List<IFilterDescriptor>())
                    {
                        //Si el filtro es de tipo FilterDescriptor se agrega un filtro simple
                        if (filter.GetType() == typeof(FilterDescriptor))
                        {
                            // The type test is exact, so descriptors of derived types are not
                            // added.
                            definition.QueryData.Add(new QueryValues
                            {
                                Field = ((FilterDescriptor)filter).Member,
                                Value = ((FilterDescriptor)filter).Value?.ToString(),
                                Option = isUnion ? QueryOptions.And : QueryOptions.Or,
                            });
                        }
                        //Si el filtro es de tipo Composite se le da el trabajo a SetDescritor
                        if (filter.GetType() == typeof(CompositeFilterDescriptor))
                        {
                            // Nested groups are flattened into the same QueryData list.
                            SetDescritor(filter as CompositeFilterDescriptor, definition);
                        }
                    }
                    foreach (var item in request.Sorts ?? new List<SortDescriptor>())
                    {
                        definition.SortData.Add(new QueryValues()
                        {
                            Field = item.Member,
                            Option = item.SortDirection == ListSortDirection.Ascending ? QueryOptions.Aendindg : QueryOptions.Descending
                        }); ;
                    }
                }
            }

            definition.Page = request.Page;
            definition.PageSize = request.PageSize;
            return definition;
        }

        /// <summary>
        /// Seteo el fildDescriptor al QueryDefinition
        /// </summary>
        static void SetDescritor(CompositeFilterDescriptor fileDescritor, QueryDefinition definition)
        {
            //Recorro la lista de filtros
            foreach (var filter in fileDescritor.FilterDescriptors)
            {
                //Si el filtro es de tipo Composite se le da el trabajo a SetDescritor
                if (filter.GetType() == typeof(CompositeFilterDescriptor))
                {
                    SetDescritor(filter as CompositeFilterDescriptor, definition);
                }
                //Si el filtro es de tipo FilterDescriptor se agrega un filtro simple
                if (filter.GetType() == typeof(FilterDescriptor))
                {
                    definition.QueryData.Add(new QueryValues
                    {
                        Field = ((FilterDescriptor)filter).Member,
                        Value = ((FilterDescriptor)filter).Value?.ToString(),
                        Option = fileDescritor.LogicalOperator == FilterCompositionLogicalOperator.And ? QueryOptions.And : QueryOptions.Or,
                    });
                }
            }
        }
    }
}
