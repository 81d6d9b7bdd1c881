/*
 * Turns a Kendo grid request into the application's own GridOptions, a paging, sorting and
 * filtering description built only from the framework-neutral types Paging, Sort and Filter.
 * CreateOptionsFromRequest is the single entry point. It copies paging straight from the request,
 * then converts each sort and each leaf filter through private helpers. Every helper passes member
 * paths through GetField, so only the last segment of a dotted name is kept. Filter values are
 * turned into strings by their runtime type, with numbers, booleans and dates rewritten into fixed
 * text forms.
 */
using Galsavel.Milefen.Core.Data;
using Galsavel.Milefen.Core.Infrastructure;
using Kendo.Mvc;
using Kendo.Mvc.UI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galsavel.Milefen.UI.WebAdmin.Infraestructure
{
    public class GridInfraestructure
    {
        
        /// <summary>
        /// Both arguments are optional. Columns are stored only when the list has at least one
        /// entry, and sorts and filters are converted only when the request carries at least one of
        /// each. Otherwise HasSort and HasFilters keep whatever default GridOptions gives them.
        /// </summary>
        public GridOptions CreateOptionsFromRequest(DataSourceRequest Request = null, List<string> Columns = null)
        {
            GridOptions Grid = new GridOptions();
            if(Columns != null && Columns.Count > 0)
            {
                Grid.GridColumns = Columns;
            }

            if (Request != null)
            {
                // Page and size are taken as the request sends them, with no range check.
                Grid.Paging = this.GetPaging(Request);
                
                if (Request.Sorts.Count > 0 )
                {
                    Grid.HasSort = true;
                    Grid.Sorts = this.GetOrder(Request);
                }

                if (Request.Filters.Count > 0 )
                {
                    Grid.HasFilters = true;
                    Grid.Filters = this.GetFilterKendo(Request);
                }
            }
            else
            {
                // This branch is reached only when no request was passed, so every Has flag is
                // explicitly cleared.
                Grid.HasFilters = false;
                Grid.HasPaging = false;
                Grid.HasSort = false;
            }
            return Grid;
        }

        private Paging GetPaging(DataSourceRequest Request)
        {
            Paging Page = new Paging();
            Page.Size = Request.PageSize;
            Page.Page = Request.Page;
            return Page;
        }

        private List<Sort> GetOrder(DataSourceRequest Request)
        {
            List<Sort> SortData = new List<Sort>();

            foreach (var item in Request.Sorts)
            {
                Sort objSort = new Sort();
                // A sort on "Customer.Name" is stored as "Name". Any direction other than
                // Descending becomes Ascending.
                objSort.Field = this.GetField(item.Member);
                if (item.SortDirection.Equals(ListSortDirection.Descending))
                {
                    objSort.OrderBy = OrderOption.Descending;
                }
                else
                {
                    objSort.OrderBy = OrderOption.Ascending;
                }
                SortData.Add(objSort);
            }
            return SortData;
        }

        /// <summary>
        /// The name is cut after the first dot and recursed on until no dot is left. For example,
        /// "Order.Customer.City" becomes "Customer.City" and then "City". A name with no dot comes
        /// back unchanged.
        /// </summary>
        private string GetField(string Field)
        {
            if (Field.Contains("."))
            {
                int posicion = Field.IndexOf(".");
                Field = Field.Remove(0, posicion + 1);
                Field = this.GetField(Field);
                return Field;
            }
            else
            {
                return Field;
            }
        }

        private List<Filter> GetFilterKendo(DataSourceRequest request)
        {
            List<Filter> FiltrosData = new List<Filter>();

            // Nested and/or groups are flattened first, so each leaf condition becomes its own
            // Filter and the grouping logic is not carried into the result.
            List<FilterDescriptor> FilterDescriptors = this.GetAllFilterDescriptors(request);

            foreach (FilterDescriptor Item in FilterDescriptors)
            {
                Filter objFilter = this.GetFilterType(Item);
                FiltrosData.Add(objFilter);
            }

            return FiltrosData;
        }

        private Filter GetFilterType(FilterDescriptor KendoFilter)
        {
            Filter objFilter = new Filter();
            // A null value gives back a Filter with no flags or detail set here, and that Filter
            // is still added to the list.
            if (KendoFilter.Value == null)
            {
                return objFilter;
            }

            // Int32 values are flagged IsString and sent as their plain ToString text, for example
            // 42 becomes "42".
            if (KendoFilter.Value.GetType().Equals(typeof(String)) || KendoFilter.Value.GetType().Equals(typeof(Int32)))
            {
                objFilter.IsString = true;
                objFilter.FilterDetail = new FilterDetail()
                {
                    Field = this.GetField(KendoFilter.Member),
                    Value = KendoFilter.Value.ToString()
                };
            }
            // Double.ToString follows the current culture, so under a comma-decimal culture 100.49
            // prints as "100,49" and is then rewritten to "100.49".
            if (KendoFilter.Value.GetType().Equals(typeof(Double)))
            {
                objFilter.IsString = true;
                // Los valores decimales sólo pueden ser en formato 100.49, no acepta 100,49 como opción
                // Se requiere el cambio por esta razón para leer el decimal correctamente en el stored procedure
                string ValorNumerico = KendoFilter.Value.ToString().Replace(',', '.');
                objFilter.FilterDetail = new FilterDetail()
                {
                    Field = this.GetField(KendoFilter.Member),
                    Value = ValorNumerico
                };
            }
            // Booleans are sent as digit text: true becomes "1" and false becomes "0".
            if (KendoFilter.Value.GetType().Equals(typeof(Boolean)))
            {
                objFilter.IsBoolean = true;
                if (KendoFilter.Value.Equals(true))
                {
                    objFilter.FilterDetail = new FilterDetail()
                    {
                        Field = this.GetField(KendoFilter.Member),
                        Value = "1"
                    };
                }
                else
                {
                    objFilter.FilterDetail = new FilterDetail()
                    {
                        Field = this.GetField(KendoFilter.Member),
                        Value = "0"
                    };
                }
               
            }
            if (KendoFilter.Value.GetType().Equals(typeof(DateTime)))
            {
                objFilter.IsDate = true;
                // The value is printed, parsed back and reformatted as month/day/year, so 5 March
                // 2024 is sent as "03/05/2024".
                string FechaFormato = DateTime.Parse(KendoFilter.Value.ToString()).ToString("MM/dd/yyyy");

                objFilter.FilterDetail = new FilterDetail()
                {
                    Field = this.GetField(KendoFilter.Member),
                    Value = FechaFormato
                };

            }
            return objFilter;
        }
        
        private List<FilterDescriptor> GetAllFilterDescriptors(DataSourceRequest request)
        {
            List<FilterDescriptor> allFilterDescriptors = new List<FilterDescriptor>();

            RecurseFilterDescriptors(request.Filters, allFilterDescriptors);

            return allFilterDescriptors;
        }

        /// <summary>
        /// Depth-first walk that appends leaf FilterDescriptors in the order they appear. Composite
        /// descriptors are descended into, and any other IFilterDescriptor type is skipped.
        /// </summary>
        private void RecurseFilterDescriptors(IList<IFilterDescriptor> requestFilters, List<FilterDescriptor> allFilterDescriptors)
        {
            foreach (IFilterDescriptor descriptor in requestFilters)
            {
                if (descriptor is FilterDescriptor)
                    allFilterDescriptors.Add((FilterDescriptor)descriptor);
                else if (descriptor is CompositeFilterDescriptor)
                    this.RecurseFilterDescriptors(((CompositeFilterDescriptor)descriptor).FilterDescriptors, allFilterDescriptors);
            }
        }
    }
}
